/*
 * Names two rounding directions, up and down, as options.
 */
namespace NodeCanvas.Tasks.Actions {

    public enum RoundMethod {
        Up,
        Down
    }

}
