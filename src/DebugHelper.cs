/*
 * Registers a Lunar Console action that sets game over on the shared HexMatch instance.
 */
using UniRx;
using UnityEngine;

public class DebugHelper : MonoBehaviour
{
	protected void Start ()
	{
		LunarConsolePlugin.LunarConsole.RegisterAction("Game Over", DoGameOver);
	}

	private void DoGameOver()
	{
		SingletonMono<HexMatch>.Instance.isGameOver.Value = true;
	}
}
