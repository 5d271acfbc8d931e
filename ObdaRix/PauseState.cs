/*
 * Enumerates three pause states: in game, in menus, in guide.
 */
namespace ObdaRix {
    public enum PauseState {
        InGame,
        InMenus,
		InGuide
    }
}
