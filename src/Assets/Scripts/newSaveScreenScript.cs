/*
 * Builds and manages the save, load and delete lists of the save menu. Init clears each list down
 * to its first child, then adds one entry per file at the top level of the save folder to each
 * list, passing mode 0, 1 or 2. The open and close calls hand screens to the menu handler found at
 * start, and every frame the loading overlay follows the save data's load flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;

public class newSaveScreenScript : MonoBehaviour
{
    public GameObject saveScreen,loadScreen,savePrefab,deletePrefab,loadPrefab;
    public Transform SaveEntryParent,LoadEntryParent,DeleteEntryParent;
    public TMP_InputField saveInput,deleteInput,loadInput,replaceInput;
    public Button doSave, doDelete, doLoad,doReplace;
    public savedatascript saveDataScript;
    menuhandler mhandler;

    public GameObject loadingScreen;
    void Start()
    {
        // If no menuhandler is in the scene this stays null, and the open and close methods then
        // do nothing.
        mhandler = FindFirstObjectByType<menuhandler>();
        saveScreen.SetActive(false);
        loadScreen.SetActive(false);
    }
    private void Update()
    {
        // The overlay is shown exactly while the save data reports a load in progress, so it needs
        // no separate show or hide call.
        loadingScreen.SetActive(saveDataScript.loadinProgress);
    }
    public void Init()
    {
        Transform t;
        // DestroyImmediate lowers childCount at once; a deferred Destroy would leave the count
        // unchanged and this loop would never end. Child 0 is kept in every list.
        while (SaveEntryParent.childCount > 1)
        {
            t = SaveEntryParent.GetChild(1);
            DestroyImmediate(t.gameObject);
        }
        while (LoadEntryParent.childCount > 1)
        {
            t = LoadEntryParent.GetChild(1);
            DestroyImmediate(t.gameObject);
        }
        while (DeleteEntryParent.childCount > 1)
        {
            t = DeleteEntryParent.GetChild(1);
            DestroyImmediate(t.gameObject);
        }

        GameObject g;
        DirectoryInfo dir = new DirectoryInfo(saveDataScript.saveFolder);
        // A folder holding three files yields three save, three load and three delete entries; the
        // last Init argument tells each entry which list it serves.
        foreach (FileInfo file in dir.GetFiles("*", SearchOption.TopDirectoryOnly))
        {
            g = Instantiate(savePrefab);
            g.SetActive(true);
            g.transform.SetParent(SaveEntryParent);
            g.transform.localScale = Vector3.one;
            g.GetComponent<newSavePopUpEntry>().Init(file.Name, file.FullName,0);

            g = Instantiate(loadPrefab);
            g.SetActive(true);
            g.transform.SetParent(LoadEntryParent);
            g.transform.localScale = Vector3.one;
            g.GetComponent<newSavePopUpEntry>().Init(file.Name, file.FullName, 1);
     
            g = Instantiate(deletePrefab);
            g.SetActive(true);
            g.transform.SetParent(DeleteEntryParent);
            g.transform.localScale = Vector3.one;
            g.GetComponent<newSavePopUpEntry>().Init(file.Name, file.FullName, 2);
        }
    }
    public void OpenSaveScreen()
    {
        if (mhandler)
        {
            mhandler.RememberLastScreen(saveScreen);
        }
    }
    public void OpenLoadScreen()
    {
        if (mhandler)
        {
            mhandler.RememberLastScreen(loadScreen);
        }
    }
    public void CloseScreen2nd()
    {
        if (mhandler)
        {
            mhandler.ReturnLastScreen();
        }
    }
}
