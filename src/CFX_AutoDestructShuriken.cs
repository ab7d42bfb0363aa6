/*
 * Polls the attached particle system every half second after each enable and, once it and its
 * children have finished, deactivates or destroys the GameObject according to OnlyDeactivate.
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

	IEnumerator CheckIfAlive()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		while(ps != null)
		{
			yield return new WaitForSeconds(0.5f);
			if( !ps.IsAlive(true) )
			{
				if (OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				}
				else
				{
					Destroy(this.gameObject);
				}
				break;
			}
		}
	}
}
