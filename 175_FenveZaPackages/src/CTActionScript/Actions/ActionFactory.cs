/*
 * Builds a concrete ActionBase subclass from an Action XML element, choosing the class by the
 * element's Name attribute, then attaches nested PreActions and PostActions parsed from child
 * Action elements. CreateAction reads the shared attributes, hands the element to the chosen
 * constructor for its own attributes, and fills the new object's sub-action lists. ParseSubActions
 * calls back into CreateAction, so sub-actions can carry their own pre- and post-actions to any
 * depth, and every action in the tree gets the same cancellation token.
 */
using FenveZa.Packages.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;

namespace FenveZa.Packages.CTActionScript.Actions
{
    /// <summary>
    /// Handles creating Actions from XML.
    /// </summary>
    internal class ActionFactory
    {
        /// <summary>
        /// Create an Action from XML.
        /// </summary>
        /// <param name="actionElement">Xml element for action.</param>
        /// <returns>An action object.</returns>
        internal ActionBase CreateAction(XElement actionElement, CancellationToken cancellationToken)
        {
            string actionName = ParsingUtility.ParseStringAttribute(actionElement, "Name",
                "Name attribute is required for an Action.");

            // A missing NumberOfRetries gives 0, which means one attempt; ContinueOnError defaults
            // to true here, so an action without that attribute lets the script go on after it
            // fails.
            int numberOfRetries = ParsingUtility.ParseIntAttributeOrDefault(actionElement, "NumberOfRetries", 0);
            bool continueOnError = ParsingUtility.ParseBoolAttributeOrDefault(actionElement, "ContinueOnError", true);

            ActionBase action;
            try
            {
                // The match is exact and case-sensitive: any other name, such as "delay", reaches
                // the default branch and throws.
                switch (actionName)
                {
                    case "DeleteFile":
                        action = new DeleteFileAction(actionName, cancellationToken, numberOfRetries, continueOnError, actionElement);
                        break;
                    case "FileWriteTransfer":
                        action = new FileWriteTransferAction(actionName, cancellationToken, numberOfRetries, continueOnError, actionElement);
                        break;
                    case "Reset":
                        action = new ResetAction(actionName, cancellationToken, numberOfRetries, continueOnError, actionElement);
                        break;
                    case "Delay":
                        action = new DelayAction(actionName, cancellationToken, numberOfRetries, continueOnError, actionElement);
                        break;
                    case "ECMPPollResponseOk":
                        action = new EcmpPollResponseOkAction(actionName, cancellationToken, numberOfRetries, continueOnError, actionElement);
                        break;
                    default:
                        throw new InvalidActionException(actionName + " is not a valid action type.");
                }
            }
            catch (InvalidActionException e)
            {
                // Parse errors from a constructor are rethrown with the action name in the message
                // and the original as the inner exception; exceptions of other types pass through
                // unwrapped.
                throw new InvalidActionException(actionName + " is not a valid action type.", e);
            }
            catch (InvalidAttributeException e)
            {
                throw new InvalidAttributeException(actionName + " action has an invalid attribute name.", e);
            }

            // Sub-actions are parsed only after the parent is built, so an invalid parent name
            // fails before any nested element is read.
            var preActions = ParseSubActions(actionElement, "PreActions", cancellationToken);
            var postActions = ParseSubActions(actionElement, "PostActions", cancellationToken);

            action.PreActions.AddRange(preActions);
            action.PostActions.AddRange(postActions);

            return action;
        }

        private List<ActionBase> ParseSubActions(XElement actionElement, string subActionType, CancellationToken cancellationToken)
        {
            var subActions = new List<ActionBase>();
            // Element returns only the first child with this name; if there is none, the result is
            // an empty list and the parent's lists stay empty.
            XElement preActionsElement = actionElement.Element(subActionType);
            if (preActionsElement != null)
            {
                foreach (XElement preActionElement in preActionsElement.Elements("Action"))
                {
                    subActions.Add(CreateAction(preActionElement, cancellationToken));
                }
            }
            return subActions;
        }
    }
}
