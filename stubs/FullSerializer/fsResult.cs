// Stand-in for FullSerializer: the outcome of a serializer call.
using System;

namespace FullSerializer
{
    public struct fsResult
    {
        private string _failure;

        internal static fsResult Fail(string message)
        {
            return new fsResult { _failure = message };
        }

        public bool Failed => _failure != null;

        /// <summary>
        /// Throws on a failure; this stand-in reports no warnings.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed)
                throw new Exception(_failure);

            return this;
        }
    }
}
