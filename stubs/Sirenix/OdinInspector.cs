// Stand-in for Odin Inspector: its serialized ScriptableObject base.
namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}
