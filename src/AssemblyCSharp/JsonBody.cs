/*
 * Holds a message type string and a string-to-string data dictionary, both set by the constructor.
 */
using System;
using System.Collections.Generic;

namespace AssemblyCSharp
{
    public class JsonBody
    {
        public String type;
        public Dictionary<String, String> data;

        public JsonBody(String type, Dictionary<String, String> data)
        {
            this.data = data;
            this.type = type;
        }
    }
}
