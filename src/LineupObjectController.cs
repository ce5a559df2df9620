/*
 * Holds the text field that LineupController fills with each row's band name.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineupObjectController : MonoBehaviour
{
	public Text NombreGrupo;
}
