/*
 * An event type that carries no data; only its type tells it apart.
 */
namespace HeroUI {
	public class UnitRecoveryEvent {
		public UnitRecoveryEvent() {
		}
	}
}
