/// <summary>
/// A pooled object's single hook, OnObjectSpawn, taking and returning nothing.
/// </summary>
public interface IPooledObject
{
    void OnObjectSpawn();
}
