using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// A question a view model puts to the user before it goes on: the message and, for each answer,
    /// what to do next (which may give a further question, or null when done).
    /// </summary>
    public class ValidateOptions
    {
        public string Message { get; private set; }
        public Dictionary<UserOptions, Func<ValidateOptions>> Options { get; private set; }

        public ValidateOptions(string message, Dictionary<UserOptions, Func<ValidateOptions>> options)
        {
            Message = message;
            Options = options;
        }
    }
}
