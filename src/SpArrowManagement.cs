/*
 * Start and Update have empty bodies, so this component runs no logic.
 */
using UnityEngine;

public class SpArrowManagement : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
