// Stand-in for the service's tracing library (MinoTia.Tracing), which is not available here.
// Hands on to System.Diagnostics: on while the BooleanSwitch "IWTrace" is on in the program's
// config file (<system.diagnostics><switches>), off by default.
using System;
using System.Diagnostics;
using System.Reflection;

namespace MinoTia.Tracing
{
    public static class IWTrace
    {
        private static readonly BooleanSwitch Switch = CreateSwitch();

        private static BooleanSwitch CreateSwitch()
        {
            TraceConfiguration.Register();
            return new BooleanSwitch("IWTrace", "Method entry and exit tracing");
        }

        public static bool IsEntryEnabled
        {
            get { return Switch.Enabled; }
        }

        public static bool IsExitEnabled
        {
            get { return Switch.Enabled; }
        }

        public static void Entry(MethodBase method, DateTime now)
        {
            Trace.WriteLine(string.Format("{0:O} Entry {1}.{2}", now, method.DeclaringType, method.Name));
        }

        public static void Exit(MethodBase method, DateTime now, DateTime start)
        {
            Trace.WriteLine(string.Format("{0:O} Exit {1}.{2} after {3} ms", now, method.DeclaringType, method.Name, (now - start).TotalMilliseconds));
        }
    }
}
