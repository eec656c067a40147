/*
 * Quits the application when Q or Escape is pressed in a frame.
 */
using UnityEngine;

namespace RootMotion.Demos
{
	public class ApplicationQuit : MonoBehaviour 
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
		}
	}
}
