/*
 * Turns a trip-log entry, given as references to trip, date, time and sub-trip parameters, into a
 * TripEvent built from a drive's current parameter values. The trip parameter is read first, and a
 * value of zero or less yields null. Otherwise the trip code is matched against the data loader's
 * trip flags and the date and time values are decoded into a DateTime. A sub-trip is then taken
 * either from the trip's own sub-trip table or from the trips of the device in the slot named by
 * the trip's first sub-trip id. When setModifiedFlag is true, each parameter that is read is
 * marked as modified by the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.Devices;
using FenveZa.DeviceSupport.Diagnostics.Trips;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace FenveZa.DeviceSupport.Diagnostics
{
  internal static class DriveHealthHelper
  {
    internal static TripEvent GetTripFromParameter(
      TripEventParameters tripEventParameters,
      bool setModifiedFlag,
      IDevice drive,
      DeviceHealthDataLoader dataLoader)
    {
      TripEvent tripFromParameter = null;
      IParameter parameter = tripEventParameters.Trip.ToParameter(drive);
      if (parameter == null)
        throw new InvalidOperationException("Invalid data for option - trip parameter cannot be null.");
      FenveZa.Parameters.Values.PValue tripParameterValue = parameter.Value;
      if (setModifiedFlag)
        parameter.ModifiedByUser = true;
      // A zero or negative trip code means an empty log entry, so null is returned, but the trip
      // parameter's modified flag has already been set.
      if ((double) tripParameterValue <= 0.0)
        return tripFromParameter;
      // A code with no match, or a null TripFlags list, falls back to Trip.Unknown holding the raw
      // code.
      Trip trip = dataLoader.TripFlags?.FirstOrDefault(trp => (FenveZa.Parameters.Values.PValue)trp.Id == tripParameterValue) ?? Trip.Unknown(tripParameterValue.AsInt);
      DateTime? tripDateTime = new DateTime?();
      bool isDateTimeFromRtc = false;
      ParameterReference date = tripEventParameters.Date;
      ParameterReference time = tripEventParameters.Time;
      if (date != null && time != null)
      {
        try
        {
          IParameter dateParameter = drive.Parameter(date.MenuNumber, date.ParameterNumber);
          int dateValue = dateParameter.Value.AsInt;
          if (setModifiedFlag)
            dateParameter.ModifiedByUser = true;
          IParameter timeParameter = drive.Parameter(time.MenuNumber, time.ParameterNumber);
          int timeValue = timeParameter.Value.AsInt;
          if (setModifiedFlag)
            timeParameter.ModifiedByUser = true;
          // Both values are decimal numbers padded to six digits, read two digits per field as
          // DDMMYY and HHMMSS; for example, date 150324 gives day 15, month 3 and year 2024.
          if (dateValue > 0 || timeValue > 0)
          {
            string dateText = dateValue.ToString("D6");
            int day = int.Parse(dateText.Substring(0, 2));
            int month = int.Parse(dateText.Substring(2, 2));
            int shortYear = int.Parse(dateText.Substring(4, 2));
            int extraDays = 0;
            int year = shortYear + 2000;
            // Years before 2012 become a day count that uses 360-day years and 30-day months,
            // added to 1 January 1970; for example, 050203 gives 3*360 + 2*30 + 5 = 1145 days. A
            // date of 000000 gives 0 extra days, so only the time is kept. Only dates from 2012 on
            // set IsDateTimeFromRtc.
            if (year < 2012)
            {
              extraDays = (year - 2000) * 360 + month * 30 + day;
              day = 1;
              month = 1;
              year = 1970;
            }
            else
              isDateTimeFromRtc = true;
            string timeText = timeValue.ToString("D6");
            int hour = int.Parse(timeText.Substring(0, 2));
            int minute = int.Parse(timeText.Substring(2, 2));
            int second = int.Parse(timeText.Substring(4, 2));
            DateTime dateTime = new DateTime(year, month, day, hour, minute, second);
            if (extraDays > 0)
              dateTime = dateTime.AddDays(extraDays);
            tripDateTime = new DateTime?(dateTime);
          }
        }
        catch
        {
          // A failed lookup, parse or DateTime construction, such as month 13 or hour 25, leaves
          // the event with no timestamp instead of aborting.
          tripDateTime = new DateTime?();
        }
      }
      // The second constructor argument is true only when the trip reference is of type
      // TripHistory.
      TripEvent tripEvent = new TripEvent(trip.Id, tripEventParameters.Trip.ParameterReferenceType == ParameterReferenceType.TripHistory)
      {
        Caption = trip.Caption,
        Display = trip.Display,
        Suggestions = trip.Suggestions,
        Summary = trip.Summary,
        DateTime = tripDateTime,
        IsDateTimeFromRtc = isDateTimeFromRtc
      };
      if (trip.HasSubTrips && tripEventParameters.SubTrip != null)
      {
        IParameter subTripParameter = drive.Parameter(tripEventParameters.SubTrip.MenuNumber, tripEventParameters.SubTrip.ParameterNumber);
        FenveZa.Parameters.Values.PValue subTripParameterValue = subTripParameter.Value;
        if (setModifiedFlag)
          subTripParameter.ModifiedByUser = true;
        if ((double) subTripParameterValue > 0.0)
        {
          if (trip.HasSlotSpecificSubTrip)
          {
            // The first run of digits in the first sub-trip id is taken as the slot number, so an
            // id whose first digits are 3 selects slot 3.
            Match match = new Regex("\\d+").Match(trip.SubTrips.Values.First<SubTrip>().Id);
            int slotNumber;
            if (match.Success && int.TryParse(match.Groups[0].Value, out slotNumber))
            {
              tripEvent.SlotNumber = slotNumber;
              IDevice device = drive.Slot(slotNumber).Device;
              if (device != null)
              {
                // The sub-trip code is looked up among every trip of the device in that slot, and
                // the first match wins; no match leaves SubTrip null.
                IReadOnlyList<Trip> allTrips = device.GetAllTrips();
                if (allTrips != null && allTrips.Any<Trip>())
                {
                  foreach (Trip slotTrip in (IEnumerable<Trip>) allTrips)
                  {
                    if (slotTrip.Id == subTripParameterValue.AsInt)
                    {
                      // Display joins the parent id and the sub id with a dot, so trip 40 with
                      // sub-trip 3 gives "40.3".
                      tripEvent.SubTrip = new SubTripEvent(slotTrip.Id, false)
                      {
                        Caption = slotTrip.Caption,
                        Display = string.Format("{0}.{1}", trip.Id, slotTrip.Id),
                        Suggestions = slotTrip.Suggestions,
                        Summary = slotTrip.Summary
                      };
                      break;
                    }
                  }
                }
                else
                {
                  // When the slot device reports no trips, the sub-trip reuses the parent trip's
                  // texts with the raw sub-trip code.
                  tripEvent.SubTrip = new SubTripEvent(subTripParameterValue.AsInt, false)
                  {
                    Caption = trip.Caption,
                    Display = string.Format("{0}.{1}", trip.Id, subTripParameterValue.AsInt),
                    Suggestions = trip.Suggestions,
                    Summary = trip.Summary
                  };
                }
              }
            }
          }
          else
          {
            // MatchesId decides the match, not the dictionary key, and the first matching entry is
            // used.
            foreach (KeyValuePair<string, SubTrip> subTrip in trip.SubTrips)
            {
              if (subTrip.Value.MatchesId(subTripParameterValue.AsInt))
              {
                tripEvent.SubTrip = new SubTripEvent(subTripParameterValue.AsInt, false)
                {
                  Caption = subTrip.Value.Caption,
                  Display = string.Format("{0}.{1}", trip.Id, subTripParameterValue.AsInt),
                  Suggestions = subTrip.Value.Suggestions,
                  Summary = subTrip.Value.Summary
                };
                break;
              }
            }
          }
        }
      }
      // The event is returned even when no sub-trip matched or no timestamp could be decoded.
      return tripEvent;
    }
  }
}
