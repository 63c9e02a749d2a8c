/*
 * Serializable data holder pairing an identifier string with a name string.
 */
using System;

namespace RestFulClient
{
    [Serializable]
    public class JSonInfo
    {
        public string ID { get; set; }

        public string Name { get; set; }

    }
}
