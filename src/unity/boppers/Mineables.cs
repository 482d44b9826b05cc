/*
 * Holds no code; Mines reads the Mineable components found beneath it.
 */
using UnityEngine;


namespace norletia.unity.boppers
{
	public class Mineables : MonoBehaviour
	{

	}
}
