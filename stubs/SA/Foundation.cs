// Stand-in for Stans Assets' Foundation (SA.Foundation): results, errors and settings singletons.
namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public SA_Error(int code, string message) { Code = code; Message = message; }
        public int Code { get; }
        public string Message { get; }
        public string FullMessage => Message;
    }

    public class SA_Result
    {
        public SA_Result(SA_Error error = null) { Error = error; }
        public SA_Error Error { get; }
        public bool IsSucceeded => Error == null;
    }
}

namespace SA.Foundation.Patterns
{
    public class SA_ScriptableSingleton<T> where T : new()
    {
        /// <summary>
        /// Only new T() here; the library's loads a ScriptableObject asset.
        /// </summary>
        public static T Instance { get; } = new T();
    }
}
