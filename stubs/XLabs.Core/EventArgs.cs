// Remplaçant de XLabs.Core (paquet non servi ici) : arguments d'événement portant une valeur.
namespace XLabs
{
    /// <summary>Arguments d'événement portant une valeur de type <typeparamref name="T"/>.</summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        /// <summary>Valeur portée par l'événement.</summary>
        public T Value { get; private set; }
    }
}
