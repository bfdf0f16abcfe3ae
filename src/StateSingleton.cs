/// <summary>
/// This is a StateSingleton Class meant for classes that indirectly control the functionality of MonoBehaviors e.g FooStateMachine
/// It differs from the traditional Singleton as it will create an instance of the concrete class when Instance is first accessed
/// e.g CoffeeStateMachine.Instance
/// </summary>
public class StateSingleton<T> where T : class, new()
{
    private static object _syncobj = new object();
    private static volatile T _instance = null;

    // Instance accessor for the singleton
    public static T Instance
    {
        get
        {
            // After creation, this check skips the lock entirely.
            if (_instance == null)
            {
                lock (_syncobj)
                {
                    // Checking again inside the lock means two threads that both passed the first
                    // check still create only one instance.
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }
            }
            return _instance;
        }
    }
}
