using System.Collections.Generic;

// A dialogue script as SceneDataManager parses it from "SceneData/<id>".
public class SceneData
{
    public string SceneID;
    /// <summary>
    /// Null until the parser fills it, since there is no initializer.
    /// </summary>
    public List<SceneAction> Actions;
}
