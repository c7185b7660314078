// A save's properties as the save screen prints them (savescreenScript.ReadSaveProperties fills it).
[System.Serializable]
public class savepropertiesdisplay
{
    public string date;
    public string seed;
    public string driven;
    public string startCar;
    public string currentCar;
    public string version;
    public string mapName;
}
