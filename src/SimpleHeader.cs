/*
 * Wraps a TextMeshPro label as a string property; with no label assigned, it reads as empty and
 * ignores writes.
 */
using System;
using UnityEngine;
using TMPro;

public class SimpleHeader : MonoBehaviour {

	[SerializeField]
	private TextMeshProUGUI header;

	public string Text {
		get {
			if(null == header) return String.Empty;
			return header.text;
		}
		set {
			if(null != header) header.text = value;
		}
	}
}
