/*
 * Builds a JSON string through a LitJson JsonWriter over an internal StringBuilder, with chainable
 * methods that each return the builder. A stack of booleans mirrors the open containers, true for
 * an object and false for an array, so the close methods and array setters can check that they
 * match the innermost container. On a mismatch the call logs an error and returns null, so a
 * fluent chain breaks at its next call. The optional end flag on each setter closes whatever
 * container is innermost after the value is written.
 */
using System.Text;
using System.Collections.Generic;
using System;
using LitJson;
namespace JaltaTo
{
	public class JsonStrBuilder
	{
		StringBuilder myStringBuilder;
		/// <summary>
		/// Stack of open containers with its top at the last index: Start* push, while End* and
		/// HandleEnd pop.
		/// </summary>
		List<bool> myIsObjectLastAdded = new List<bool>();
		/// <summary>
		/// Public so callers can write through it directly, but such writes bypass the container
		/// stack.
		/// </summary>
		public JsonWriter JsonWriterToUse;

		public JsonStrBuilder ()
		{
			myStringBuilder = new StringBuilder ();
			JsonWriterToUse = new JsonWriter (myStringBuilder);
		}

		public override string ToString ()
		{
			return myStringBuilder.ToString ();
		}

		/// <summary>
		/// A non-empty name is written as a property name before the brace, so it is only valid
		/// when the enclosing container is an object; at top level or inside an array, keep the
		/// default empty name.
		/// </summary>
		public JsonStrBuilder StartObject (string name = "")
		{
			myIsObjectLastAdded.Add (true);
			if (!string.IsNullOrEmpty (name)) {
				JsonWriterToUse.WritePropertyName (name);
			}
			JsonWriterToUse.WriteObjectStart ();
			return this;
		}

		/// <summary>
		/// Needs at least one open container, since with an empty stack the index is -1 and the
		/// list indexer throws. If the innermost container is an array, it logs and returns null
		/// without popping.
		/// </summary>
		public JsonStrBuilder EndObject ()
		{
			if (!myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not object", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			myIsObjectLastAdded.RemoveAt (myIsObjectLastAdded.Count - 1);
			JsonWriterToUse.WriteObjectEnd ();
			return this;
		}

		public JsonStrBuilder StartArray (string name = "")
		{
			myIsObjectLastAdded.Add (false);
			if (!string.IsNullOrEmpty (name)) {
				JsonWriterToUse.WritePropertyName (name);
			}
			JsonWriterToUse.WriteArrayStart ();
			return this;
		}

		/// <summary>
		/// Mirror of EndObject: if the innermost container is an object, it refuses, logs and
		/// returns null.
		/// </summary>
		public JsonStrBuilder EndArray ()
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			myIsObjectLastAdded.RemoveAt (myIsObjectLastAdded.Count - 1);
			JsonWriterToUse.WriteArrayEnd ();
			return this;
		}

		/// <summary>
		/// Closes the innermost container of either kind. For example, after StartObject then
		/// StartArray, end=true writes ] and leaves the object open.
		/// </summary>
		JsonStrBuilder HandleEnd (bool end)
		{
			if (end) {
				//If close without open, just ignore
				if (myIsObjectLastAdded.Count == 0) {
					return this;
				}
				if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
					JsonWriterToUse.WriteObjectEnd ();
				} else {
					JsonWriterToUse.WriteArrayEnd ();
				}
				myIsObjectLastAdded.RemoveAt (myIsObjectLastAdded.Count - 1);
			}
			return this;
		}

		/// <summary>
		/// Writes the name, then the value, so it belongs inside an object. For example,
		/// StartObject().SetInt("a", 1, true) yields {"a":1}.
		/// </summary>
		public JsonStrBuilder SetInt (string name, int value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		/// <summary>
		/// Appends elements to an array that must already be open, so it writes no brackets itself.
		/// For example, inside an object, StartArray("n").SetIntArray(new[]{1,2}, true) writes
		/// "n":[1,2]. A null or empty array writes nothing but still honours end.
		/// </summary>
		public JsonStrBuilder SetIntArray (int[] value, bool end = false)
		{
			//Array does not add property name
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}

		public JsonStrBuilder SetBool (string name, bool value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		/// <summary>
		/// Same rules as SetIntArray, for bool elements.
		/// </summary>
		public JsonStrBuilder SetBoolArray (bool[] value, bool end = false)
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}

		public JsonStrBuilder SetDouble (string name, double value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		/// <summary>
		/// Same rules as SetIntArray, for double elements.
		/// </summary>
		public JsonStrBuilder SetDoubleArray (double[] value, bool end = false)
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}

		public JsonStrBuilder SetLong (string name, long value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		public JsonStrBuilder SetLongArray (long[] value, bool end = false)
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}

		public JsonStrBuilder SetString (string name, string value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		/// <summary>
		/// Same rules as SetIntArray; a null element is written as JSON null.
		/// </summary>
		public JsonStrBuilder SetStringArray (string[] value, bool end = false)
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}

		public JsonStrBuilder SetULong (string name, ulong value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		/// <summary>
		/// Same rules as SetIntArray, for ulong elements.
		/// </summary>
		public JsonStrBuilder SetULongArray (ulong[] value, bool end = false)
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}

		public JsonStrBuilder SetDecimal (string name, decimal value, bool end = false)
		{
			JsonWriterToUse.WritePropertyName (name);
			JsonWriterToUse.Write (value);
			return HandleEnd (end);
		}

		/// <summary>
		/// Same rules as SetIntArray. Calling it while an object is innermost logs and returns null
		/// without writing anything.
		/// </summary>
		public JsonStrBuilder SetDecimalArray (decimal[] value, bool end = false)
		{
			if (myIsObjectLastAdded [myIsObjectLastAdded.Count - 1]) {
				ZENTATROLogger.Log ("Lasted opened is not array", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if (value != null && value.Length > 0) {
				for (int i = 0; i < value.Length; i++) {
					JsonWriterToUse.Write (value [i]);
				}
			}
			return HandleEnd (end);
		}
	}
}
