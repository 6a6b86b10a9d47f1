/// <summary>
/// Bundles a banner position with extra parameters and a flag that says whether those extra
/// parameters are present.
/// </summary>
public struct BannerParameters
{
	public BannerPosition position;

	public bool haveAdditionalParameters;

	public AdditionalParameters aditinalParameters;
}
