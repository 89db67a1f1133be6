namespace Fendavel.MSystemHlp
{
    public delegate void GenericEventHandler<T>(T args);

    /// <summary>
    /// An event whose handlers take just the event's data.
    /// </summary>
    public class GenericEventHandlerList<T>
    {
        public event GenericEventHandler<T> GenericEvent;

        public void RaiseGenericEvent(object sender, T args)
        {
            GenericEvent?.Invoke(args);
        }
    }
}
