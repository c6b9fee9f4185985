/**
 * Special SEs can neither be medicated nor recovered. They are always on.
 **/
public class SESpecial : SEBase {
    public SESpecial() : base() { }

    public void Load(SaveSESpecial save) {
        LoadBase(save);
    }

    public SaveSESpecial Save() {
        SaveSESpecial save = new SaveSESpecial();
        SaveBase(save);
        return save;
    }
}
