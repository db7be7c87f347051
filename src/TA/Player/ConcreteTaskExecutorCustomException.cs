/*
 * Defines an exception type that only forwards its message to Exception.
 */
using System;

namespace TA.Player
{
    public class ConcreteTaskExecutorCustomException : Exception
    {

        public ConcreteTaskExecutorCustomException(string message) : base(message)
        { 
     
        }
    }
}
