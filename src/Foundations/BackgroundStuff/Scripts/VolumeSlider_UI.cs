/*
 * Maps a slider value onto an audio mixer parameter on a log scale: Log10 of 0.1 is -1, so with
 * multiplier 20 the parameter becomes -20, and a value of 1 gives 0.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSlider_UI : MonoBehaviour
{
    public Slider slider;
    public string parameter;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private float multiplier;

    public void SetMixerParameter(float _value)
    {
        audioMixer.SetFloat(parameter, Mathf.Log10(_value) * multiplier);
    }
}
