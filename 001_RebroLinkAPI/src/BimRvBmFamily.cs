/*
 * Wraps a native family element, with a Dispose override that forwards the disposing flag to the
 * element base unchanged.
 */
namespace RebroLinkBimRvCore
{
    public class BimRvBmFamily : BimRvBmElement
    {
        public unsafe BimRvBmFamily(OdBmElement* sourceElementPtr)
            :
            base(sourceElementPtr)
        {

        }

        /// <summary>
        /// The try block is empty, so only the finally runs and base cleanup always happens.
        /// </summary>
        protected unsafe override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                try
                {

                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
