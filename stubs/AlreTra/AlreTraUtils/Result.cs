// Stand-in for the maker's AlreTraCommon library (not to be had): the outcome of an operation,
// with an error message when it failed and, for Result<T>, the value it produced.
namespace AlreTraCommon
{
    public class Result
    {
        public Result(bool isSuccessed, string errorMessage = null)
        {
            IsSuccessed = isSuccessed;
            ErrorMessage = errorMessage ?? string.Empty;
        }

        public bool IsSuccessed { get; private set; }

        public string ErrorMessage { get; private set; }
    }

    public class Result<T> : Result
    {
        /// <summary>A successful result holding value.</summary>
        public Result(T value)
            : base(true, null)
        {
            Value = value;
        }

        public Result(bool isSuccessed, string errorMessage, T value = default(T))
            : base(isSuccessed, errorMessage)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
