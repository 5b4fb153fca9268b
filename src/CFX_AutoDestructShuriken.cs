/*
 * Starts a coroutine each time the object is enabled that checks the attached particle system
 * every half second, counting its children too. Once no particles remain alive, it deactivates or
 * destroys the object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive ()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		
		while(ps!=null)
		{
				yield return new WaitForSeconds(0.5f);
				if(!ps.IsAlive(true))
				{
					if(OnlyDeactivate)
					{
						this.gameObject.SetActive(false);
					}
					else
						GameObject.Destroy(this.gameObject);
					// Ends the coroutine. If the object is later re-enabled, OnEnable starts a new
					// check.
					break;
				}
		}
	}
}
