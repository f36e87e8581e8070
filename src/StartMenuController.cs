/*
 * Start screen. Awake loads persisted data from the given level profiles and reports game start.
 * The start button adds the levels menu scene, build index 1, on top of this scene and logs
 * analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class StartMenuController : MonoBehaviour {

    public List<LevelProfile> levelsProfilesReferencesList;

    private void Awake()
    {
        ApplicationModel.LoadAllPersistedData(levelsProfilesReferencesList);
        AnalyticsEvent.GameStart(null);
    }

	public void OnClickingStartButton()
	{
        int levelsMenuSceneIndex = 1;
		SceneManager.LoadScene (levelsMenuSceneIndex, LoadSceneMode.Additive);

		AnalyticsEvent.FirstInteraction ("startButtonClicked", null);

        AnalyticsUtilities.ReportStandardEvent_ScreenVisit(UnityEngine.Analytics.ScreenName.MainMenu, "startScreen");
    }




}
