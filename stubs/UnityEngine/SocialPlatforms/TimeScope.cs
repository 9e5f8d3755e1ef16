// Stand-in for UnityEngine.SocialPlatforms: the leaderboard time scope.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
