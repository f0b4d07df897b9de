/*
 * Empty sealed class with only a public parameterless constructor; it holds no state.
 */
namespace Pritebex.Remoting {
    public sealed class Nil {
        public Nil() {
        }
    }
}
