using System;
using System.Collections;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment.OksTrb;

namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment
{
	///<summary>
	/// Verwaltung des internes Speicherbereiches.
	///</summary>
	internal class OksTrbWriteFrame
	{
		// Diese Klasse verweist auf <OCode>.<OKS>.<Frame>
		private OksTrbFrame trbFrame;

		// <OCode>.<OKS>.<OBERSEGMENT>
		/// <summary>
		/// Properties "zum Bearbeiten" durch <see cref="OksTrbWriteFrame"/>.
		/// </summary>
		private OksTrb.OksTraceback[] oksTrbAr;

		/// <summary>
		/// Contains the pointer field.
		/// </summary>
		private OksTrb.TrbPtrField ptrField;  

		/// <summary>
		/// Korrigierte LifeEvents
		/// </summary>
		private ArrayList tempEventAr;


		internal OksTrbWriteFrame(OksTrbFrame bFrame)
		{
			this.trbFrame = bFrame;
			this.ResetWriteFrame();
		}

		internal void ResetWriteFrame()
		{
			oksTrbAr   = null;
			ptrField   = new OksTrb.TrbPtrField();
			tempEventAr = null;
		}

		internal void SetEvent(int index, DateTime dateTime, SerialNumber actuatorSerial, int batteryOk, int eventType)
		{
			// Korrigierte LifeEvents
			if (tempEventAr == null)
			{
				tempEventAr = new ArrayList();
			}

			// Wenn der index der gleiche ist oder großer als die der Länge des tempEventAr, dann muss eine weitere Event(neuer Datensatz) angelegt werden.
			int capacity = tempEventAr.Count;
			// Grows the list so the index exists; e.g. Count 2 and index 4 adds events 2, 3 and 4,
			// leaving 2 and 3 empty.
			if (index >= capacity)
			{
				for (int i = capacity; i <= index; i++)
				{
					tempEventAr.Add(new OksTrb.TrbEvent());
				}
			}

			((OksTrb.TrbEvent)tempEventAr[index]).Set(dateTime, actuatorSerial, batteryOk, eventType);
		}
		
		/// <summary>
		/// The pointer field that marks the events set with SetEvent as used.
		/// </summary>
		internal byte[] GetPointerFieldData()
		{
			ptrField.NbOfPtrNibble = (byte)trbFrame.GetAppInfo_PointerLength();
			ptrField.SetNbOfUsedEvents(GetNumberOfUsedEvents());
			return ptrField.GetPtrField();
		}

		internal int GetNumberOfBytesOfCreatedEvents()
		{
			int totalLength = 0;

			if (tempEventAr != null)
			{
				// Assumes every event has the same length as the first, so total = count * length
				// of event 0.
				totalLength = tempEventAr.Count * GetNumberOfUsedBytesForAnEvent();
			}

			return totalLength;
		}

		internal int GetNumberOfUsedEvents()
		{
			// No event set yet: the list is created lazily in SetEvent.
			if (tempEventAr == null)
			{
				return 0;
			}
			return tempEventAr.Count;
		}

		internal int GetNumberOfUsedBytesForAnEvent()
		{
			int numBytes = 0;

			if (tempEventAr != null)
			{
				// Reads event 0 only; the list is never empty here once created, since SetEvent
				// always adds up to the index.
				numBytes = ((OksTrb.TrbEvent)tempEventAr[0]).GetEventLength();
			}

			return numBytes;
		}

		/// <summary>
		/// Es wird alles gesammelt in ein Byte[] und wird als Return zur Anwendung zurückgeliefert!
		/// </summary>
		internal byte[] GetApplicationData()
		{
			// Man muß von der temEventAr ArrayList den ganzen Kram in <see cref="OksTrbWriteFrame.OksTrb.OksTraceback"/> Array-Format Speichern.
			int quantity = GetNumberOfUsedEvents();
			
			// OksTrbWriteFrame.OksTrb.OksTraceback ist ein Array, daher eine for-Schleife für das Füllen.
			oksTrbAr = new OksTrb.OksTraceback[quantity];
            
			// Vom <code>tempEventAr</code> zum <code>oksTrbAr</code>.
			for (int i = 0; i < quantity; i++)
			{
				// The cast requires TrbEvent to be an OksTraceback, otherwise it throws at
				// runtime.
				oksTrbAr[i] = (OksTrb.OksTraceback) tempEventAr[i];
			}

			// Die so gefüllten Informationen (Länge vom OksTrb in Byte) in <code>tempEventAr</code> wird ein Array mit länge der Bytes der Beweispunkte gemacht.
			byte[] arrMem = new byte[GetNumberOfBytesOfCreatedEvents()];

			for (int i = 0; i < quantity; i++)
			{
				// Each event lands at length * i, so offsets match the fixed-size layout used for
				// the buffer size.
				oksTrbAr[i].GetEventBytes().CopyTo(arrMem, oksTrbAr[i].GetEventLength()*i);
			}

			// Fazit: Als ein byte Array.
			return arrMem;
		}
	}
}
