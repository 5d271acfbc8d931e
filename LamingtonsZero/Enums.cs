using System;

namespace Lamingtons_Zero
{
	/// <summary>
	/// The default enemy types
	/// </summary>
	public enum EnemyType
	{
		/// <summary>
		/// The order fixes each value's underlying number, so inserting or reordering entries
		/// changes any stored or cast value.
		/// </summary>
		Basic,
		Jitter,
		Bipolar,
		Shoot,
		Regenerate,
		Teleport,
		Boss,
		FinalBoss,
	}

	/// <summary>
	/// Types of enemy bosses
	/// </summary>
	public enum EnemyBossType
	{
		/// <summary>
		/// None comes first, so it is the default value of an EnemyBossType field.
		/// </summary>
		None,
		/// <summary>Jittery boss.</summary>
		Jitter,
		/// <summary>Bipolars boss.</summary>
		Bipolar,
		/// <summary>Shooters boss.</summary>
		Shoot,
		/// <summary>Regenerate boss.</summary>
		Regenerate,
		/// <summary>Teleport boss.</summary>
		Teleport,
		/// <summary>The final boss.</summary>
		Final,
	};

	/// <summary>
	/// The different modes of play
	/// </summary>
	public enum PlayMode
	{
		/// <summary>
		/// Anything other than OnePlayer leads the HUD to draw dual crosshairs.
		/// </summary>
		OnePlayer,
		TwoPlayer,
	}

	/// <summary>
	/// Side of the weapon
	/// </summary>
	public enum WeaponSide
	{
		Left,
		Right,
	}

	/// <summary>
	/// Game state for checking whether it's over or not
	/// </summary>
	public enum GameResult
	{
		/// <summary>The game is still in progress</summary>
		InProgress,
		/// <summary>The level was won</summary>
		LevelWon,
		/// <summary>The game is won</summary>
		GameWon,
		/// <summary>The level was lost</summary>
		LevelLost,
	}

	/// <summary>
	/// Which of the blues/reds to do damage to
	/// </summary>
	public enum DamageType
	{
		/// <summary>
		/// Both comes last, after the two single-colour values.
		/// </summary>
		Blue,
		Red,
		Both,
	}

	/// <summary>
	/// Level completion conditions
	/// </summary>
	public enum LevelCompletionCondition
	{
		ClearScreen,
		Takeover,
	}

	/// <summary>
	/// Firing modes for the weapon
	/// </summary>
	public enum FireMode
	{
		Single,
		Rapid,
		Cluster,
		Beam,
		Explosive,
		Freeze,
	}

	/// <summary>
	/// Chooses whether the current score or the best score is shown.
	/// </summary>
	public enum ScoreDisplayMode
	{
		Current,
		Best,
	}
}
