/*
 * Freezes game time while enabled; optionally resumes it when disabled.
 */
using UnityEngine;

public class PauseGameToggle : MonoBehaviour
{
	public bool disableOnClose = true;

	void OnEnable()
	{
		Time.timeScale = 0;
	}

	void OnDisable()
	{
		if (disableOnClose)
		{
			Time.timeScale = 1;
		}
	}
}
