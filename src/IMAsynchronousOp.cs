/*
 * Gives callers an AsynchronousOperation that is already finished. Each property returns a fixed
 * value saying the operation completed, succeeded and can be cancelled, with status code 1,
 * diagnostic code 0 and no state object. The contact manager returns it from Lookup and
 * RemoveContactFromAllGroups after doing their work synchronously, and CancelOperation does
 * nothing.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)] //Indicates this class is visible through COM
    [ClassInterface(ClassInterfaceType.None)] //Indicates no interface object will be generated
    [Guid("497D92AE-084A-4248-91BE-A8B07804A757")]
    public class IMAsynchronousOp : AsynchronousOperation
    {
        public virtual object AsyncState
        {
            get
            {
                return null;
            }
        }

        public virtual int DiagnosticCode
        {
            get
            {
                return 0;

            }
        }

        public virtual bool IsCancellable
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsCompleted
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsSucceeded
        {
            get
            {
                return true;
            }
        }

        public virtual int StatusCode
        {
            get
            {
                return 1;
            }
        }

        public virtual void CancelOperation()
        {
        }
    }
}
