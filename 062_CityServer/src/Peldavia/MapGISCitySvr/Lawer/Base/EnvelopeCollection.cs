/*
 * Observable list of envelopes that can move each envelope before adding it: out of overlap with
 * those already present, inside a bounding envelope, or both. When both are requested, the bounds
 * fit is applied first.
 */
using System.Collections.ObjectModel;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public class EnvelopeCollection : ObservableCollection<Envelope>
    {
        public void AddEnvelopeByDodeg(Envelope rect)
        {
            this.Dodeg(rect);
            this.Add(rect);
        }

        private void Dodeg(Envelope rect)
        {
            // One pass moves rect away from each stored item in turn. If rect overlapped anything
            // and the last Dodeg call ended clear, the pass is repeated, since later moves can
            // create new overlaps with earlier items.
            foreach (var item in this)
            {
                rect.Dodeg(item);
            }
            if ((rect.Dodeged) && (rect.DodegSuc))
            {
                rect.Dodeged = false;
                this.Dodeg(rect);
            }
        }

        public void AddEnvelopeByWithin(Envelope rect, Envelope within)
        {
            rect.DoWithin(within);
            this.Add(rect);
        }

        public void AddEnvelopeByDodegAndWithin(Envelope rect, Envelope within)
        {
            rect.DoWithin(within);
            this.Dodeg(rect);
            this.Add(rect);
        }

    }
}
