// Access ids of the databases that hold one asset only (DataBase.AccessData<T>(id)).
public enum DataBaseTypes
{
    Player = 0,     // DataBasePlayer, DataBase/Player/dbPlayer0
}
