/*
 * When the scene starts, turns off multi-touch input, then initializes the match manager.
 */
using TinyRoar.Framework;
using UnityEngine;

public class Initializer : MonoSingleton<Initializer>
{
	private void Start()
	{
		Input.multiTouchEnabled = false;
		MatchManager.Instance.Init();
	}
}
