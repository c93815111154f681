/*
 * Logging contract: plain info text, formatted warnings and exception errors.
 */
using System;

namespace AppService.Component
{
    public interface ILog
    {
        void Info(string info);
        void Warn(string format, params object[] args);
        void Error(Exception exception);
    }
}
