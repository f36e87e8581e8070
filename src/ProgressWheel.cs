/*
 * Shows a row of shape images and marks progress on them. The first shape starts lit and crossed
 * out, the rest dimmed. After ListenToBoss, each defeated shape is crossed out and the next one
 * lit. StartProgressWheelCycle shows the wheel for interval seconds, after which Update raises
 * ProgressWheelDisplayEnds and hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressWheel : MonoBehaviour {

	[Header("Settings")]
	public float interval;
	public Image[] shapesArray;
	public Color inactiveColor;
	bool cycleStarted;
	float startTime;

	public System.EventHandler<ProgressWheelEventArgs> ProgressWheelDisplayEnds;

	void Awake () {
		gameObject.SetActive (false);
		cycleStarted = false;
		startTime = -1;
		// Starts at 1 because shape 0 is set up separately below as lit and crossed out.
		for (int i = 1; i < shapesArray.Length; i++) {

			SetInactiveColor(i);
			UncrossNumberShape (i);
		}

		SetActiveColor (0);
		CrossOutNumberShape (0);
	}

	void Update() {
		if (cycleStarted) {
			// For example, a cycle started at time 3 with interval 2 ends on the first frame after
			// time 5.
			if (Time.time > (startTime + interval)) {
				// Raising EVENT !!!
				if(ProgressWheelDisplayEnds != null)
				{
					ProgressWheelEventArgs args = new ProgressWheelEventArgs();
					args.dummyEventArg = "Hello Events World";

					ProgressWheelDisplayEnds(this,args);
				}

				cycleStarted = false;
				startTime = -1;
				gameObject.SetActive (false);
			}
		}
	}



	public void StartProgressWheelCycle() {
		gameObject.SetActive (true);
		startTime = Time.time;
		cycleStarted = true;
	}

	/// <summary>
	/// Shows the wheel without setting cycleStarted, so Update never hides it on its own.
	/// </summary>
	public void StartProgressWheelDestruction() {
		gameObject.SetActive (true);
	}

	void SetInactiveColor(int shapeIndex) {
		shapesArray [shapeIndex].GetComponent<Image> ().color = inactiveColor;
	}

	public void SetActiveColor(int shapeIndex) {
		shapesArray [shapeIndex].GetComponent<Image> ().color = Color.white;
	}

	void CrossOutNumberShape (int shapeIndex)
	{
		SetActiveColor (shapeIndex);
		// Passing true also finds the cross mark while it is hidden.
		Button crossMark = shapesArray [shapeIndex].gameObject.GetComponentInChildren<Button> (true);
		crossMark.gameObject.SetActive (true);
	}

	void UncrossNumberShape(int shapeIndex) {
		Button crossMark = shapesArray [shapeIndex].gameObject.GetComponentInChildren<Button> (true);
		crossMark.gameObject.SetActive (false);
	}

	public void ListenToBoss(Boss boss) {
		boss.shapeDefeatedEventHandler += OnShapeDefeated;
		boss.bossDefeatedEventHandler += OnBossDefeated;
	}

	void OnShapeDefeated(object sender, ShapeDefeatedEventArgs e) {
		CrossOutNumberShape (e.shapeDefeatedIndex);
		SetActiveColor (e.newShapeIndex);
	}

	void OnBossDefeated (object sender, BossDefeatedEventArgs e)
	{
		CrossOutNumberShape (e.shapeDefeatedIndex);
	}
}
