using System.Collections.Generic;

namespace UTNotifications {

    /// <summary>
    /// A notification button. userData may be null when no data is sent back.
    /// </summary>
    public class Button {
        public string title;
        /**
         * Optional. Data that will be send back to the app when a button is
         * clicked.
         */
        public IDictionary<string, string> userData;

        public Button(string title, IDictionary<string, string> userData = null) {
            this.title = title;
            this.userData = userData;
        }
    }
}
