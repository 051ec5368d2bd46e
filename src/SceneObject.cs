// A scene chosen in the inspector, held by its name.
[System.Serializable]
public class SceneObject
{
    public string sceneName;

    public SceneObject(string sceneName)
    {
        this.sceneName = sceneName;
    }

    public static implicit operator string(SceneObject sceneObject)
    {
        return sceneObject.sceneName;
    }
}
