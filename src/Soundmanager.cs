/*
 * Holds the music and sound switches, both starting on.
 */
using UnityEngine;

public class Soundmanager : MonoBehaviour
{
	// 1 for on.
	public int musicOn = 1;
	public int soundON = 1;
}
