/// <summary>
/// Lists the two ways a monologue is pushed: HideAllAndPush or Push.
/// </summary>
public enum MonologuePushMethodType
{
	HideAllAndPush,
	Push
}
