// What the save screen shows about a save without reading the whole save: written to its own file beside
// the save data (savescreenScript.Save) and kept in savedata.properties. Serialized with BinaryFormatter.
[System.Serializable]
public class saveproperties
{
    public int seed;
    public string date;
    public string version;
    public int startCar;
    public int currentCar;
    public float driven;
    public gamemodesettingsscript.mapClass map;

    public void CopyFrom(saveproperties _from)
    {
        seed = _from.seed;
        date = _from.date;
        version = _from.version;
        startCar = _from.startCar;
        currentCar = _from.currentCar;
        driven = _from.driven;
        map = _from.map;
    }
}
