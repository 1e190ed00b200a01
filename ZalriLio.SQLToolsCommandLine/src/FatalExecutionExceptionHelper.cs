/*
 * Records a process exit code in the shared ExitCode.Value, then throws FatalExecutionException,
 * so every overload ends by throwing and never returns to its caller. The overloads differ only in
 * the message: a fixed string, a string.Format template with arguments, or the wrapped exception's
 * own Message, with the caught exception kept as the inner one.
 */
using System;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    public static class FatalExecutionExceptionHelper
    {
        public static void Throw(ExitCodes exitCode, string message)
        {
            ExitCode.Value = exitCode;
            throw new FatalExecutionException(message);
        }

        public static void Throw(ExitCodes exitCode, string message, params object[] args)
        {
            ExitCode.Value = exitCode;
            throw new FatalExecutionException(string.Format(message, args));
        }

        public static void Throw(ExitCodes exitCode, Exception e)
        {
            ExitCode.Value = exitCode;
            throw new FatalExecutionException(e.Message, e);
        }

        public static void Throw(ExitCodes exitCode, Exception e, string message)
        {
            ExitCode.Value = exitCode;
            throw new FatalExecutionException(message, e);
        }

        public static void Throw(ExitCodes exitCode, Exception e, string message, params object[] args)
        {
            ExitCode.Value = exitCode;
            throw new FatalExecutionException(string.Format(message, args), e);
        }
    }
}
