// Stand-in for the game's ad service, which is not rebuilt here: it starts and shows no ads.
public static class AdManager
{
	public static void Init()
	{
	}
}
