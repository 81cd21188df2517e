/*
 * Decodes identify responses from raw frames and models identify requests and their results.
 * CreateFrom reads a category byte and a length byte, then a category-specific block, then a
 * counted list of attributes, each with its value. It fills the ECMPIdentifyResponse that the
 * message response's constructor creates. The request and response classes each keep an ordered
 * attribute collection, and their single Attribute property reads or replaces its first entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace FenveZa.CommsServer
{
    #region Message Response
    #region ECMPIdentifyMessageResponse
    class ECMPIdentifyMessageResponse : ECMPMessageResponseBase
    {
        public ECMPIdentifyResponse Response
        {
            get;
            set;
        }

        public ECMPIdentifyMessageResponse()
        {
            // The request is null here because a frame alone does not say which request it
            // answers. Attributes and AttributesData stay null until CreateFrom assigns them.
            Response = new ECMPIdentifyResponse(null);
        }

        public static ECMPIdentifyMessageResponse CreateFrom(byte[] frame, int from, int length)
        {
            // The nested initializer sets Category on the Response object the constructor has just
            // created; it does not build a new response.
            ECMPIdentifyMessageResponse identifyMessageResponse = new ECMPIdentifyMessageResponse() { Response = { Category = (T_IDENTIFY_CATEGORY)frame[from] } };

            from++;

            // Only unknown categories use this length, to skip their block. Known categories read
            // a fixed number of bytes whatever the length says.
            int optionDataLength = frame[from++];

            ushort optionID = 0;

            switch (identifyMessageResponse.Response.Category)
            {
                // For example, bytes 0x0A 0x02 0x01 0x2C after the length give ProductType 10,
                // DriveDerivative 2 and OptionID 0x012C = 300, so four bytes are read.
                case T_IDENTIFY_CATEGORY.DRIVE:
                    identifyMessageResponse.Response.ProductType = frame[from++];
                    identifyMessageResponse.Response.DriveDerivative = frame[from++];
                    // The cursor is passed by ref so the reader can move it past the field before
                    // the attribute count is read.
                    ByteManipulators.FromBigEndianBytesUINT16(frame, ref from, out optionID);
                    break;
                case T_IDENTIFY_CATEGORY.OPTION_MODULE:
                    ByteManipulators.FromBigEndianBytesUINT16(frame, ref from, out optionID);
                    break;
                // The value goes to CANopenProfileId and not to OptionID, so OptionID stays 0 for
                // this category.
                case T_IDENTIFY_CATEGORY.CANOPEN_PROFILE:
                    ByteManipulators.FromBigEndianBytesUINT16(frame, ref from, out ushort canOpenProfile);
                    identifyMessageResponse.Response.CANopenProfileId = canOpenProfile;
                    break;
                default:
                    from += optionDataLength;
                    break;
            }

            // For CANopen and unknown categories this stores the initial 0.
            identifyMessageResponse.Response.OptionID = optionID;

            // The count is a single byte, so one frame carries at most 255 attributes.
            int numAttributes = frame[from]; from++;

            // Both lists start empty on every decode and are filled in step, so entry i of
            // AttributesData holds the value of entry i of Attributes.
            identifyMessageResponse.Response.Attributes = new Collection<T_IDENTIFY_ATTRIBUTE>();
            identifyMessageResponse.Response.AttributesData = new Collection<string>();

            for (int i = 0; i < numAttributes; i++)
            {
                T_IDENTIFY_ATTRIBUTE ident = (T_IDENTIFY_ATTRIBUTE)frame[from++];

                identifyMessageResponse.Response.Attributes.Add(ident);

                string identData;

                // Colour codes are the only attribute decoded as two 32-bit integers. Every other
                // attribute is read as a string.
                if (ident == T_IDENTIFY_ATTRIBUTE.COLOUR_CODES)
                {
                    ByteManipulators.FromBigEndianBytesINT32(frame, ref from, out int primary);
                    ByteManipulators.FromBigEndianBytesINT32(frame, ref from, out int secondary);

                    // Channels are taken from shifts of 16, 8 and 0 bits; for example primary
                    // 0x0000FF00 gives red 0x00, green 0xFF and blue 0x00.
                    identifyMessageResponse.Response.PrimaryColour = Color.FromArgb((primary >> 16) & 255, (primary >> 8) & 255, primary & 255);
                    identifyMessageResponse.Response.SecondaryColour = Color.FromArgb((secondary >> 16) & 255, (secondary >> 8) & 255, secondary & 255);

                    // Each colour is written with Color's own text form, which already contains
                    // commas. Splitting this string on commas does not give back the two colours.
                    identData = string.Format("{0},{1}", identifyMessageResponse.Response.PrimaryColour, identifyMessageResponse.Response.SecondaryColour);
                }
                else
                {
                    ByteManipulators.FromBigEndianBytesSTRING(frame, ref from, out identData);
                }

                identifyMessageResponse.Response.AttributesData.Add(identData);
            }

            return identifyMessageResponse;
        }
    }
    #endregion
    #endregion
    #region User Request
    #region ECMPIdentifyRequest
    /// <summary>
    /// User request to get identity information from a drive
    /// </summary>
    public class ECMPIdentifyRequest : ECMPUserRequest
    {
        #region Constructor
        /// <summary>
        /// Construct the request with the only attribute returned being the product family
        /// </summary>
        public ECMPIdentifyRequest()
        {
            // With no argument, the request asks only for the product family.
            Attributes = new Collection<T_IDENTIFY_ATTRIBUTE>() { T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY };
        }

        /// <summary>
        /// Construct the request requesting the given attribute
        /// </summary>
        /// <param name="attribute">The requested attribute</param>
        public ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE attribute)
        {
            Attributes = new Collection<T_IDENTIFY_ATTRIBUTE>() { attribute };
        }

        /// <summary>
        /// Construct the request requesting the given collection of attributes
        /// </summary>
        /// <param name="attributes">The requested attributes</param>
        public ECMPIdentifyRequest(IEnumerable<T_IDENTIFY_ATTRIBUTE> attributes)
        {
            Attributes = new Collection<T_IDENTIFY_ATTRIBUTE>();

            // Attributes are copied in order and duplicates are kept. A null sequence throws when
            // it is enumerated.
            foreach (T_IDENTIFY_ATTRIBUTE ident in attributes)
            {
                Attributes.Add(ident);
            }
        }
        #endregion
        #region Public properties
        /// <summary>
        /// The requested attribute
        /// </summary>
        public T_IDENTIFY_ATTRIBUTE Attribute
        {
            get
            {
                // This reads the first attribute only. An empty collection throws
                // ApplicationException rather than returning a default.
                if (Attributes.Count > 0)
                {
                    return Attributes[0];
                }
                else
                {
                    throw new System.ApplicationException("No Attribute Set");
                }
            }
            set
            {
                // The setter clears the list first, so after it runs the request holds exactly
                // this one attribute.
                Attributes.Clear();
                Attributes.Add(value);
            }
        }

        /// <summary>
        /// The collection of attributes being requested
        /// </summary>
        public Collection<T_IDENTIFY_ATTRIBUTE> Attributes
        {
            get;
            set;
        }
        #endregion
    }
    #endregion
    #region ECMPIdentifyResponse
    /// <summary>
    /// Response data from an Identify Request
    /// </summary>
    public class ECMPIdentifyResponse : ECMPUserResponse
    {
        /// <summary>
        /// Initialised with the given request
        /// </summary>
        /// <param name="TheRequest">The ECMP request</param>
        public ECMPIdentifyResponse(ECMPIdentifyRequest TheRequest)
        {
            // This may be null, as it is when the message response builds an empty result before
            // it decodes a frame.
            Request = TheRequest;
        }
        #region Public properties
        /// <summary>
        /// The originating request
        /// </summary>
        public ECMPIdentifyRequest Request
         {
             get;
             set;
         }

        public T_IDENTIFY_CATEGORY Category
        {
            get;
            set;
        }

        public int ProductType
        {
            get;
            set;
        }

        /// <summary>
        /// This is set only for the DRIVE category. Other categories leave it 0.
        /// </summary>
        public int DriveDerivative
        {
            get;
            set;
        }

        /// <summary>
        /// The option module type currently slotted in.
        /// </summary>
        public int OptionID
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// This is set only for the CANOPEN_PROFILE category.
        /// </summary>
        public int CANopenProfileId
        {
            get;
            set;
        }

        /// <summary>
        /// Primary LCD colour.
        /// </summary>
        public Color PrimaryColour
        {
            // This keeps its default empty colour unless a COLOUR_CODES attribute was decoded.
            get;
            set;
        }

        /// <summary>
        /// Secondary LCD colour.
        /// </summary>
        public Color SecondaryColour
        {
            get;
            set;
        }

        /// <summary>
        /// Collection of attributes requested and returned.
        /// </summary>
        public Collection<T_IDENTIFY_ATTRIBUTE> Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// The single attribute requested.
        /// </summary>
        public T_IDENTIFY_ATTRIBUTE Attribute
        {
            get
            {
                // This behaves like the request's Attribute getter: it gives the first entry and
                // throws on an empty collection.
                if (Attributes.Count > 0)
                {
                    return Attributes[0];
                }
                else
                {
                    throw new System.ApplicationException("No Attribute Set");
                }
            }
            set
            {
                // This replaces every attribute with the single value. AttributesData is not
                // cleared, so the two lists can fall out of step.
                Attributes.Clear();
                Attributes.Add(value);
            }
        }

        /// <summary>
        /// Collection of attribute data in the order of attributes.
        /// </summary>
        public Collection<string> AttributesData
        {
            get;
            set;
        }

        /// <summary>
        /// The data of the single requested attribute
        /// </summary>
        public string AttributeData
        {
            get
            {
                // Unlike Attribute, an empty list gives null here rather than an exception.
                if (AttributesData.Count > 0)
                {
                    return AttributesData[0];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // This also replaces every value with one entry. To keep the lists paired, set it
                // together with Attribute.
                AttributesData.Clear();
                AttributesData.Add(value);
            }
        }
    }
    #endregion
    #endregion
}
