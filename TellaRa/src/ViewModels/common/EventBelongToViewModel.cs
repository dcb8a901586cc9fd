/*
 * Wraps a calendar landscape entity, exposes its id and image, and treats two wrappers as equal
 * only when they hold the same entity instance.
 */
using TellaRa.Interfaces.Calendar;

namespace TellaRa.ViewModels.common
{
    public class EventBelongToViewModel : IEquatable<EventBelongToViewModel>
    {
        public EventBelongToViewModel(ILandscapeEntity entity)
        {
            Entity = entity;
        }

        /// <summary>
        /// Leaves Entity null unless a subclass overrides the virtual property.
        /// </summary>
        public EventBelongToViewModel()
        {
            
        }

        public long? EntityId => Entity?.EntityId;
        /// <summary>
        /// Without an entity, each read returns a new blank ImageViewModel.
        /// </summary>
        public ImageViewModel ProfileImageViewModel => Entity?.LandscapeImageViewModel ?? new ImageViewModel();
        public virtual ILandscapeEntity Entity { get; }

        public bool Equals(EventBelongToViewModel other)
        {
            if (other == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            // Compares entities by reference, so two wrappers with a null Entity are equal.
            return ReferenceEquals(Entity, other.Entity);
        }
    }
}
