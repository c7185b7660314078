// A ragdoll's outfit (its playermodeloutfitscript): the character and, per segment of that character,
// whether it shows and its colour. savedatascript fills and applies it.
[System.Serializable]
public class save_outfit
{
    public int selectedCharacter;
    public save_outfitsegment[] segments;
}
