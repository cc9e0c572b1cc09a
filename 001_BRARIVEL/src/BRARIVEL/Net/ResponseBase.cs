/*
 * Subclasses must implement Parse over a LitJson JsonReader. IsError returns false and the other
 * hooks do nothing unless overridden.
 */
using LitJson;

namespace BRARIVEL.Net {
	public abstract class ResponseBase {
		public abstract ResponseBase Parse(JsonReader json);

		public virtual bool IsError () {
			return false;
		}

		public virtual void OnError () {
		}

		public virtual void ApplyToLocal () {
		}

		public virtual void Dispose () {
		}
	}
}
