public interface IAchievSimple
{
    void Unlock();
}
