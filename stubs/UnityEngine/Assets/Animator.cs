// Stand-in for Unity's UnityEngine.Animator (engine not available here): there is no state machine; parameters
// set on it are stored and can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { bools[name] = true; }

        // The value of a bool or trigger parameter (false if never set).
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }
}
