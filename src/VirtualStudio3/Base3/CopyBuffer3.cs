/*
 * Keeps one copied object per type, stored as a serialized string. Set replaces any earlier copy
 * of that type, and Get deserializes a new object on each call, so each paste is independent of
 * the source and of other pastes; Get returns null when nothing of that type was copied.
 */
using System;
using System.Collections.Generic;

namespace VirtualStudio3.Base3
{
    public static class CopyBuffer3
    {
        private static readonly Dictionary<Type, string> _copies = new Dictionary<Type, string>();
        
        public static void Set(Type type, object dataObject)
        {
            string data = Serializer.Serialize(type, dataObject, true);
            _copies[type] = data;
        }

        public static object Get(Type type)
        {
            if (!_copies.ContainsKey(type))
            {
                return null;
            }

            string data = _copies[type];
            return Serializer.Deserialize(type, data);
        }

        public static bool HasKey(Type type)
        {
            return _copies.ContainsKey(type);
        }
    }
}
