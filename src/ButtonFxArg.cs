/*
 * Holds three public, initially empty lists of strings, integers and floats as a component on a
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonFxArg : MonoBehaviour{
	public List<string> Value_String = new List<string>();
	public List<int> Value_int = new List<int>();
	public List<float> Value_float = new List<float>();
}
