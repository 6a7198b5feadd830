/// <summary>
/// Items that wait for the mouse to start moving before they act.
/// </summary>
public interface IItemNotifyReceiver {
	void StartPresoner();
}
