// Group ids of a unit data request (NetworkManager.reqUnitData), returned as "groupId"
// and used by recUnitData to file the unit under friends or guild members.
public static class RecvType
{
	public const int FriendInfo = 400;
	public const int GuildInfo = 410;
}
