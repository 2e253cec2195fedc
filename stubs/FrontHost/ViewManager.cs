// Stand-in host: the dialogs that the plugins open, answered from the scenario's answers.
using System.Collections.Generic;
using System.Runtime.Serialization;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.UI;
using Newtonsoft.Json.Linq;

namespace FrontHost
{
    /// <summary>
    /// Answers each dialog with the next token of the scenario's answer queue, which is dequeued
    /// under a lock so that dialogs opened from several threads each take a different answer. An
    /// empty queue counts as a null answer: the chooser returns -1, the input dialog null, and the
    /// yes/no question false.
    /// </summary>
    public class ViewManager
    {
        private readonly Queue<JToken> answers;
        private readonly System.Action<string> print;

        public ViewManager(Queue<JToken> answers, System.Action<string> print)
        {
            this.answers = answers;
            this.print = print;
        }

        /// <summary>The answer is the chosen item's text; null or no answer cancels.</summary>
        public int ShowChooserPopup(string title, List<string> items, int selectedIndex, ButtonWidth buttonWidth)
        {
            var answer = Next();
            int index = answer == null ? -1 : items.IndexOf((string)answer);
            print($"[host] chooser '{title}' [{string.Join(", ", items)}]: {(index < 0 ? "cancelled" : items[index])}");
            return index;
        }

        /// <summary>The answer names what was read: barcode, numericString or track2.</summary>
        public IInputResult ShowExtendedInputDialog(string title, string message, ExtendedInputSettings settings)
        {
            var answer = Next() as JObject;
            print($"[host] input '{title}': {answer?.ToString(Newtonsoft.Json.Formatting.None) ?? "cancelled"}");
            if (answer?["barcode"] != null)
            {
                return new BarcodeResult { Barcode = (string)answer["barcode"] };
            }
            if (answer?["track2"] != null)
            {
                return new CardResult { Track2 = (string)answer["track2"] };
            }
            return answer == null ? null : new NumericStringResult { NumericString = (string)answer["numericString"] };
        }

        public bool ShowYesNoPopup(string title, string message)
        {
            bool yes = (bool?)Next() ?? false;
            print($"[host] question '{title}': {(yes ? "yes" : "no")}");
            return yes;
        }

        private JToken Next()
        {
            lock (answers)
            {
                return answers.Count > 0 ? answers.Dequeue() : null;
            }
        }
    
    }

    public abstract class InputResult : ISerializable
    {
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }

    public class BarcodeResult : InputResult, IBarcodeInputResult
    {
        public string Barcode { get; set; }
    }

    public class NumericStringResult : InputResult, INumericStringInputResult
    {
        public string NumericString { get; set; }
    }

    public class CardResult : InputResult, ICardInputResult
    {
        public string FullCardTrack => Track2;
        public string Track1 => null;
        public string Track2 { get; set; }
        public string Track3 => null;
    }
}
