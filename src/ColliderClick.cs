/*
 * Turns mouse input on a tower's collider into moves on the GameController, and does nothing in
 * the main menu or demo mode. Pressing picks from this tower when no disc is hovering, entering
 * moves a hovering disc over this tower, and releasing drops the hovering disc on the stack it is
 * over.
 */
using UnityEngine;

public class ColliderClick : MonoBehaviour {
	public int towerIndex;
	private GameController gameController = null;
	
	// Use this for initialization
	void Start () {
		var go = GameObject.FindGameObjectWithTag("GameController");
		// This stays null when no object is tagged GameController, and the handlers use it without
		// a check.
		this.gameController = go == null ? null : go.GetComponent<GameController>();
	}
	
	void OnMouseDown () {
		if (gameController.IsMainMenu() || gameController.IsDemoMode())
		{
			return;
		}

		if (gameController.GetHover() == null)
		{
			gameController.click(this.towerIndex);
		}
	}
	
	void OnMouseUp () {
		if (gameController.IsMainMenu() || gameController.IsDemoMode())
		{
			return;
		}
		DiscController dc = gameController.GetHover();
		if (dc != null)
		{
			gameController.click(dc.GetStack());
		}
	}
	
	void OnMouseEnter()
	{
		if (gameController.IsMainMenu() || gameController.IsDemoMode())
		{
			return;
		}
		DiscController dc = gameController.GetHover();
		if (dc != null)
		{
			dc.SetStack(this.towerIndex);
		}
	}
}
