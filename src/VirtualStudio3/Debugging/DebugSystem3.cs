namespace VirtualStudio3.Debugging
{
    public abstract class DebugSystem3
    {
        /// <summary>
        /// When set, ApiEvents3 logs every event it raises.
        /// </summary>
        public static bool debugEvents = false;
    }
}
