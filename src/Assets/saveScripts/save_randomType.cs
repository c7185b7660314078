using System.Collections.Generic;

// Which of its types a randomTypeSelector picked.
[System.Serializable]
public class save_randomType
{
    public int rtipus;

    public save_randomType() { }

    public save_randomType(randomTypeSelector _script)
    {
        Save(_script);
    }

    public void Save(randomTypeSelector _script)
    {
        rtipus = _script.rtipus;
    }

    public void Load(randomTypeSelector _script)
    {
        _script.rtipus = rtipus;
        _script.forceStart = false;

        // Refresh fills the type's tank with the type's starting fluids; savedatascript has already loaded
        // the item's tanks, so their saved contents are kept.
        tankscript tank = null;
        List<mainscript.fluid> fluids = null;
        if (rtipus >= 0 && rtipus < _script.tipusok.Length && _script.tipusok[rtipus].tank != null && _script.tipusok[rtipus].tank.F != null)
        {
            tank = _script.tipusok[rtipus].tank;
            fluids = tank.F.fluids;
        }

        _script.Refresh();

        if (tank != null && fluids != null)
        {
            tank.F.fluids = fluids;
            tank.Upd(false);
        }
    }
}
