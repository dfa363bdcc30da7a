/*
 * Declares the logger contract: one Print method that takes a message string.
 */
namespace Library
{
    public interface Logger
    {
        void Print(string message);
    }
}
