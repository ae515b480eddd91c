// The game's own enums. Member names are part of the save format (PlayerPrefs keys are built
// with the member's name) and the numeric order is what scenes store.

public enum MagicType
{
	kFireball,
	kIceBall,
	kElectricity,
	kInvincibility
}

public enum UpgradeType
{
	kStrength,
	kStamina,
	kAttack
}

public enum CraftItemType
{
	kFireBook,
	kFirePotion,
	kFireMushroom,
	kElectricityBook,
	kElectricityPotion,
	kElectricityStone,
	kInvincibilityBook,
	kInvincibilityPotion,
	kInvincibilityGrass,
	kIceBook,
	kIcePotion,
	kIceMagicSnow
}

// The bosses the main scene holds.
public enum BossType
{
	kRaptor
}

// Stored as an int: MyDataController seeds 2 (High) and SettingsUI orders its toggles Low, Medium, High.
public enum QualityLevel
{
	kLow = 0,
	kMedium = 1,
	kHigh = 2
}

public enum EnemyType
{
	kBoth,
	kWater,
	kLand
}

// The nine regions of the screen that CheatUnlocker tells taps apart by, numbered as its comments do.
public enum ScreenSide
{
	None,
	BottomLeft,
	BottomCenter,
	BottomRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	TopLeft,
	TopCenter,
	TopRight
}
