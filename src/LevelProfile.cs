/*
 * Level data asset holding the name, the ID that keys stored progress, the scene build index, and
 * the intro and closing comics.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level Profile File")]
public class LevelProfile : ScriptableObject {

    public string levelName;
    public int levelID;
    public int levelBuildIndex;
    public Comic levelIntroductoryComic;
    public Comic levelConclusiveComic;


}
