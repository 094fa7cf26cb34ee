/// <summary>
/// The methods that the animation clips' events call.
/// </summary>
public interface AnimationProccedable {
	void doAttack();
	void doReady();
	void doDie();
}
