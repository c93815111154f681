/*
 * Contract with start and close calls and a settable exception-logging callback.
 */
using System;

namespace UltData_Android
{
    public interface IFlashBackCollect
    {
        void StartProgram();
        void CloseProgram();
        Action<Exception> WriteExceptionLog { get; set; }
    }
}
