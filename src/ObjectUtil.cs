namespace TellaDor
{
    /// <summary>
    /// Null tests usable as extensions or as static calls.
    /// </summary>
    public static class ObjectUtil
    {
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        public static bool IsNull(this object value)
        {
            return value == null;
        }
    }
}
