// A stand-in for the Unity engine: the UI's Text and InputField.
namespace UnityEngine.UI;

public class Text : Behaviour {
    public string text = "";
    public Color color = Color.white;
}

public class InputField : Behaviour {
    public string text = "";
}
