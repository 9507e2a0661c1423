/// <summary>
/// The reward kinds a GetView can show and grant.
/// </summary>
public enum GetShowType { TimeHour, TimeDay, Ruby, AddSpeed, Coin_buff, Bottle }
