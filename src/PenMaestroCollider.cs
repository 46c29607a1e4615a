/*
 * Clicking this object starts the Maestro game. Its particles mark an active quest and start
 * hidden.
 */
using UnityEngine;

public class PenMaestroCollider : MonoBehaviour
{
	public GameObject myParticles = null;
	
	public void OnClick()
	{
		PenMaestroController.i.BeginGame();
	}

	public void ActivateQuest()
	{
		myParticles.SetActive(true);
	}
	
	public void DeactivateQuest()
	{
		myParticles.SetActive(false);
	}

	void OnEnable()
	{
		myParticles.SetActive(false);
	}
}
