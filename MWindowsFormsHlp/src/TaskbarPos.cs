/*
 * Names the four screen edges, LEFT through BOTTOM, valued 0 to 3.
 */
namespace MWindowsFormsHlp {
    internal enum TaskbarPos {
        LEFT,
        TOP,
        RIGHT,
        BOTTOM,
    }
}
