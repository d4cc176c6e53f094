/// <summary>
/// Spice qualities from low to high, the numbers Spice_UpgradeSpice and a table card's
/// paySpiceOnCardList use (Spice_SpiceType: yellow, red, green, brown). The tutorial's upgrade
/// (blue to green) is the panel's "1绿升级为棕".
/// </summary>
public enum Spice_ConstDefineQuality
{
	quality_n_yellow = Spice_SpiceType.Yellow,
	quality_n_red = Spice_SpiceType.Red,
	quality_n_blue = Spice_SpiceType.Green,
	quality_n_green = Spice_SpiceType.Brown,
}
