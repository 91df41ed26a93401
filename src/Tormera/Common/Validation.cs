namespace Tormera.Common
{
    /// <summary>
    /// An object that can check its own state.
    /// </summary>
    public interface ICanValidate
    {
        /// <summary>
        /// Checks the object, passing each failure to the handler; returns false when it is not valid.
        /// </summary>
        bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext);
    }

    /// <summary>
    /// Decides on a validation failure: true to carry on, false to stop.
    /// </summary>
    public delegate bool ValidationFailureHandler(object sender, ValidationFailure failure);

    /// <summary>
    /// How serious a validation failure is.
    /// </summary>
    public enum ValidationFailureSeverity
    {
        Error,
        Severe,
        Fatal
    }

    /// <summary>
    /// One failed check.
    /// </summary>
    public class ValidationFailure
    {
        public ValidationFailure(string id, string message, ValidationFailureSeverity severity = ValidationFailureSeverity.Error)
        {
            Id = id;
            Message = message;
            Severity = severity;
        }

        public string Id { get; }

        public string Message { get; }

        public ValidationFailureSeverity Severity { get; }
    }

    /// <summary>
    /// Ready-made failure handlers.
    /// </summary>
    public static class StandardValidationHandler
    {
        /// <summary>
        /// Stops at the first failure.
        /// </summary>
        public static readonly ValidationFailureHandler StopOnFirstError = (sender, failure) => false;
    }

    /// <summary>
    /// Named values that describe the item being validated, filled in by the item itself.
    /// </summary>
    public interface IContext
    {
        void SetValue(string name, object value);
    }
}
