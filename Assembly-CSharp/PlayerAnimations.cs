/// <summary>
/// Contract for player animation: set up once, then start or stop walking and idle.
/// </summary>
public interface PlayerAnimations {

	void instantiate();
	void startWalking();
	void stopWalking();
	void startIdleAnim();
	void stopIdleAnim();
}
