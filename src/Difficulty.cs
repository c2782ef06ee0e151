/*
 * Keeps a per-key difficulty value in the range 0..1, loaded from PlayerPrefs in Awake (created as
 * 0 if absent) and written back on every change. Succeed raises it by 0.2, Failed lowers it by
 * 0.1, and SetValue clamps any input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Difficulty : MonoBehaviour
{
    /// <summary>
    /// Serializable so listeners can be assigned in the Inspector; it passes this component to
    /// them.
    /// </summary>
    [Serializable] public class TriggerEvent : UnityEngine.Events.UnityEvent<Difficulty> { }

    public string key;
    public TriggerEvent OnStart;

    float _value;

	// Use this for initialization
	private void Awake()
	{
        if (PlayerPrefs.HasKey(key))
        {
            _value = PlayerPrefs.GetFloat(key);
        }
        else
        {
            PlayerPrefs.SetFloat(key, 0);
            _value = PlayerPrefs.GetFloat(key);
        }
	}

    private void Start()
    {
        // Invoked in Start, after every Awake, so listeners read an already loaded value.
        if (OnStart != null)
            OnStart.Invoke(this);
    }

	// Update is called once per frame
	private void Update()
	{
		
	}

    public void Succeed()
    {
        // For example, 0.9 becomes 1.1, which is clamped to 1.0 and saved.
        _value += 0.2f;
        _value = Mathf.Clamp01(_value);
        PlayerPrefs.SetFloat(key, _value);
    }

    public void Failed()
    {
        _value -= 0.1f;
        _value = Mathf.Clamp01(_value);
        PlayerPrefs.SetFloat(key, _value);
    }

    public float GetValue()
    {
        return _value;
    }

    public void SetValue(float v)
    {
        _value = v;
        _value = Mathf.Clamp(_value, 0, 1);
        PlayerPrefs.SetFloat(key, _value);
    }
}
