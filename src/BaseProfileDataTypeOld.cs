/// <summary>
/// A legacy setting kept in PlayerPrefs under its tag, encrypted through ProfileManagerOld, with
/// its value encrypted too. The value is loaded when the setting is created.
/// </summary>
public abstract class BaseProfileDataTypeOld<T>
{
    #region Variables
    protected string encryptedTag;
    #endregion

    #region Constructors
    protected BaseProfileDataTypeOld(string tag, T defaultValue)
    {
        encryptedTag = ProfileManagerOld.DataEncryption.Encrypt(tag);
        initData(defaultValue);
    }
    #endregion

    #region Methods
    public abstract void setValue(T value);

    protected abstract void load(T defaultValue);

    protected abstract void save(T value);

    protected abstract T getFromPlayerPrefs(T defaultValue);

    protected abstract void saveToPlayerPrefs(T value);

    protected virtual void initData(T defaultValue)
    {
        load(defaultValue);
    }
    #endregion
}
