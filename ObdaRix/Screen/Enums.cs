using ObdaRix.Graphics;
using ObdaRix.World;

namespace ObdaRix.Screen {
	#region Screen Enums
	/// <summary>
	/// Input state, used to determine who causes control focus to shift between screens
	/// </summary>
	public enum ScreenState {
		/// <summary>
		/// Only an active screen takes control focus; inactive ones still draw.
		/// </summary>
		VisibleAndActive,
		VisibleAndInactive,
		Hidden
	}

	/// <summary>
	/// Screen type, used to determine the connection between all screens of one particular type
	/// </summary>
	public enum ScreenType {
		Gameplay,
		Menu,
		Disconnect,
		General
	}

	/// <summary>
	/// Alpha type, used to determine whether screens behind this one will draw
	/// </summary>
	public enum ScreenAlphaType {
		/// <summary>
		/// An opaque screen stops screens behind it from drawing.
		/// </summary>
		Opaque,
		Transparent
	}
	#endregion
}
