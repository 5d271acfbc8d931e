/*
 * Enumerates screen positions for a prompt, and whether it blinks.
 */
namespace ObdaRix.Graphics {
    public enum PromptPosition {
        Upper,
        Center,
        Lower,
        Lower2
    }

    public enum PromptType {
        Regular,
        Blinking
    }
}
