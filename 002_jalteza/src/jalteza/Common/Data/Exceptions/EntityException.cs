using System;

namespace jalteza.Common.Data.Exceptions
{
    /// <summary>
    /// Thrown when an entity cannot be mapped to its table.
    /// </summary>
    public class EntityException : Exception
    {
        /// <summary>
        /// What is wrong with the mapping.
        /// </summary>
        public enum EntityExceptionType
        {
            /// <summary>The entity has no metadata (no Table attribute).</summary>
            NoMetadata,
            /// <summary>The table of the entity does not exist.</summary>
            TableDoesNotExist,
            /// <summary>Some columns of the entity do not exist in the table.</summary>
            ColumnDoesNotExist
        }

        /// <summary>
        /// Initializes the exception with its type and message.
        /// </summary>
        public EntityException(EntityExceptionType type, string message) : base(message)
        {
            ExceptionType = type;
        }

        /// <summary>
        /// What is wrong with the mapping.
        /// </summary>
        public EntityExceptionType ExceptionType { get; }
    }
}
