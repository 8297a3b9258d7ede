/*
 * Property attribute carrying a name and a writable dirty flag for editor drawers.
 */
namespace UnityEngine.PostProcessing {
    public sealed class GetSetAttribute : PropertyAttribute {
        public readonly string name;
        public bool dirty;

        public GetSetAttribute(string name) {
            this.name = name;
        }
    }
}
