// Stand-in for Unity's Animator and its assets: it keeps parameters and the current state name; nothing animates.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Avatar : Object { }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;

        [System.NonSerialized] Dictionary<int, object> parameters = new();
        [System.NonSerialized] List<string> layers = new() { "Base Layer" };

        // The state last played (stand-in read).
        public string currentState { get; private set; }

        // CRC32 of the name, as Unity hashes it.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        // As in Unity, an animator that is not active and enabled ignores what it is set.
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { if (enabled && gameObject.activeInHierarchy) parameters[id] = value; }
        public void SetTrigger(string name) => SetBool(StringToHash(name), true);
        public void SetTrigger(int id) => SetBool(id, true);

        // GetBool reads triggers too; a trigger stays set, since no transition consumes it.
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;

        public void Play(string stateName) => currentState = stateName;

        public void Rebind()
        {
            parameters.Clear();
            currentState = null;
        }

        // Layers are known by name once asked for; the base layer is 0.
        public int GetLayerIndex(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }

        public void SetLayerWeight(int layerIndex, float weight) { }
    }
}
