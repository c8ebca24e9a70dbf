/*
 * Fills its TextMeshPro label from GameProperties with the name chosen by specialNameType each
 * time it is enabled. A type the switch does not handle shows an empty string.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class SpecialNameField : MonoBehaviour {

	[SerializeField]
	private SpecialNameType specialNameType;

	private void OnEnable() {
		string name = string.Empty;
		switch(specialNameType) {
		case SpecialNameType.Asm:
			name = GameProperties.Instance.asmName;
			break;
		case SpecialNameType.CapSupervisor:
			name = GameProperties.Instance.capSupervisorName;
			break;
		}
		GetComponent<TextMeshProUGUI>().text = name;
	}
}
