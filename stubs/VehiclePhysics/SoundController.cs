// Stand-in for the vehicle-physics plug-in's SoundController (plain: holds the car's audio sources).
using UnityEngine;

public class SoundController : MonoBehaviour {
	public AudioSource[] audio_sources = new AudioSource[0];
}
