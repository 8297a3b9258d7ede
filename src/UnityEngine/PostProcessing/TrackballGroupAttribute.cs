/*
 * Property attribute with no fields or arguments; it carries no data.
 */
namespace UnityEngine.PostProcessing {
    public sealed class TrackballGroupAttribute : PropertyAttribute {
        public TrackballGroupAttribute() {
        }
    }
}
