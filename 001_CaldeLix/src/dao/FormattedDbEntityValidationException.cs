/*
 * Turns an Entity Framework validation failure into an exception whose Message lists each rejected
 * entity, its state, and every failed property with its value and error text. The constructor
 * keeps the original as InnerException, and the Message getter rebuilds the report from it on
 * every read.
 */
using System;
using System.Data.Entity.Validation;
using System.Text;

namespace CaldeLix.dao
{
    public class FormattedDbEntityValidationException : Exception
    {
        public FormattedDbEntityValidationException(DbEntityValidationException innerException) :
            base(null, innerException)
        {
        }

        public override string Message
        {
            get
            {
                // The cast gives null when the constructor got a null argument, and then the
                // default message is returned.
                var innerException = InnerException as DbEntityValidationException;
                if (innerException != null)
                {
                    var sb = new StringBuilder();

                    sb.AppendLine();
                    sb.AppendLine();
                    foreach (var eve in innerException.EntityValidationErrors)
                    {
                        sb.AppendLine(string.Format("- Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                            eve.Entry.Entity.GetType().FullName, eve.Entry.State));
                        foreach (var ve in eve.ValidationErrors)
                        {
                            // The value comes from CurrentValues, so it shows what was about to be
                            // saved rather than what is stored in the database.
                            sb.AppendLine(string.Format("-- Property: \"{0}\", Value: \"{1}\", Error: \"{2}\"",
                                ve.PropertyName,
                                eve.Entry.CurrentValues.GetValue<object>(ve.PropertyName),
                                ve.ErrorMessage));
                        }
                    }
                    sb.AppendLine();

                    return sb.ToString();
                }

                return base.Message;
            }
        }
    }
}
