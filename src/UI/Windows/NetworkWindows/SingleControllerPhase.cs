/*
 * Presents one phase that exists at several sites as a single editable object. Each property
 * getter reads that field from every Phase in SitePhases and returns it only when all sites agree;
 * otherwise it throws ArgumentException, and with no sites it returns null, 0 or false. Each
 * setter writes the same value into every site's Phase and then raises PropertyChanged for that
 * property. Setting Name also asks the owner dialog's selected sequence to refresh its phase-names
 * display and marks the dialog as edited. Clone builds a new instance over phases produced by each
 * phase's own sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Holds no field values of its own: every property reads and writes the Phase objects in
    /// SitePhases, so the view always reflects the current per-site data.
    /// </summary>
    public class SingleControllerPhase : INotifyPropertyChanged
    {
        /// <summary>
        /// Both arguments are stored as given, and the dictionary reference is kept rather than
        /// copied, so setters change the very Phase objects the caller passed in.
        /// </summary>
        public SingleControllerPhase( CommonControlPhasingTimingDialog owner,
                                      IDictionary<Site, Phase> sitePhases )
        {
            Owner = owner;
            SitePhases = sitePhases;
        }

        /// <summary>
        /// May be null; the Name setter checks for that before using it. No other member uses the
        /// owner except Clone, which passes it on unchanged.
        /// </summary>
        public CommonControlPhasingTimingDialog          Owner       { get; private set; }

        /// <summary>
        /// One entry per site, mapping the site to its copy of this phase. The private setter means
        /// only the constructor assigns it.
        /// </summary>
        public IDictionary<Site, Phase>                   SitePhases      { get; private set; }

        public String                          Name
        {
            get
            {
                // A null or empty dictionary is treated as "no value", giving null here instead of
                // an exception.
                if (SitePhases != null  &&  SitePhases.Any(  )) {

                    // The first entry serves only as the reference for comparison. Because every
                    // other entry must match it, which entry comes first does not change the
                    // returned value.
                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    // String equality is ordinal and case-sensitive. For example, names "Phase 2",
                    // "Phase 2" and "phase 2" across three sites do not all match, so the getter
                    // throws instead of returning a name.
                    if (SitePhases.All(  s => s.Value.Name == templatePhase.Name  )) {
                        
                        return  templatePhase.Name;
                    }

                    else {

                        // Reading this property can throw whenever sites have drifted apart, for
                        // example after one site's phase was edited directly. Any caller that
                        // reads it must be prepared for that.
                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Name" );
                    }
                }

                else {
                    
                    return  null;
                }
            }

            set
            {
                // Every site receives the identical string, so a later read of Name passes the
                // agreement check and returns this value.
                foreach (Phase  site  in SitePhases.Values) {
                
                    site.Name =  value;
                }

                // Listeners on this object are notified before the sequence refresh below runs.
                SendPropertyChanged( "Name" );

                // the displayed values in the grid on the panel are stored at the sequence level, not the phase level
                // so we need to ensure that the frid updates...  e.g., changing "Phase 2" to "This Phase 2" doesn't
                // cause the displayed name to automatically update...  until we notify the sequence that something
                // has changed

                if (Owner != null) {

                    // The refresh only happens when the dialog has a sequence selected; otherwise
                    // only this object's own listeners hear of the change.
                    if (Owner.SelectedSequence != null) {

                        Owner.SelectedSequence.NotifyPhaseNamesStringChanged();
                    }

                    // Among the setters here, only Name sets DialogEdited. Changes to the timing
                    // properties do not mark the dialog edited through this class.
                    Owner.DialogEdited  = true;
                }
            }
        }


        /// <summary>
        /// Agreement is checked with integer equality, and 0 is returned when there are no sites.
        /// </summary>
        public Int32                           Position
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Position == templatePhase.Position  )) {
                        
                        return  templatePhase.Position;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Position" );
                    }
                }

                else {
                    
                    // Returns 0 when there are no sites, which callers cannot tell apart from a
                    // real position of 0.
                    return  0;
                }
            }

            set
            {
                // When SitePhases is null, nothing is written, but PropertyChanged is still raised
                // below.
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Position =  value;
                    }
                }

                // The event is raised even when the new value equals the old one; the setter does
                // no comparison first.
                SendPropertyChanged( "Position" );
            }
        }

        /// <summary>
        /// Returns false when there are no sites, and false is also a valid agreed value.
        /// </summary>
        public Boolean                         Is_variable
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    // For a Boolean, the sites agree only when all are true or all are false; a
                    // mix of the two throws.
                    if (SitePhases.All(  s => s.Value.Is_variable == templatePhase.Is_variable  )) {
                        
                        return  templatePhase.Is_variable;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Is_variable" );
                    }
                }

                else {
                    
                    return  false;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Is_variable =  value;
                    }
                }

                SendPropertyChanged( "Is_variable" );
            }
        }

        /// <summary>
        /// Uses the same pattern as Is_variable: false when there are no sites, throws on a mix of
        /// true and false, and writes to every site when set.
        /// </summary>
        public Boolean                         IsReferencePhase
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.IsReferencePhase == templatePhase.IsReferencePhase  )) {
                        
                        return  templatePhase.IsReferencePhase;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent IsReferencePhase" );
                    }
                }

                else {
                    
                    return  false;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.IsReferencePhase =  value;
                    }
                }

                SendPropertyChanged( "IsReferencePhase" );
            }
        }

        /// <summary>
        /// Single values are compared with exact ==. Sites holding 4.0 and 4.0000001 count as
        /// different, so the getter throws. A NaN in any site never equals itself, so the getter
        /// throws even when there is only one site.
        /// </summary>
        public Single                          Phase_time
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Phase_time == templatePhase.Phase_time  )) {
                        
                        return  templatePhase.Phase_time;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Phase_time" );
                    }
                }

                else {
                    
                    // Returns 0 for a null or empty dictionary instead of throwing.
                    return  0;
                }
            }

            set
            {
                // Assigning one value to all sites overwrites any per-site differences, which is
                // also how a view that currently throws on read can be brought back into
                // agreement.
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Phase_time =  value;
                    }
                }

                SendPropertyChanged( "Phase_time" );
            }
        }


        /// <summary>
        /// A Boolean flag kept separately from Phase_frequency. This class never links the two;
        /// each is read and written on its own.
        /// </summary>
        public Boolean                         Phase_frequency_user
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Phase_frequency_user == templatePhase.Phase_frequency_user  )) {
                        
                        return  templatePhase.Phase_frequency_user;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Phase_frequency_user" );
                    }
                }

                else {
                    
                    return  false;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Phase_frequency_user =  value;
                    }
                }

                SendPropertyChanged( "Phase_frequency_user" );
            }
        }

        /// <summary>
        /// Uses exact floating-point equality across sites, like Phase_time, and returns 0 when
        /// there are no sites.
        /// </summary>
        public Single                          Phase_frequency
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Phase_frequency == templatePhase.Phase_frequency  )) {
                        
                        return  templatePhase.Phase_frequency;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Phase_frequency" );
                    }
                }

                else {
                    
                    return  0;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Phase_frequency =  value;
                    }
                }

                SendPropertyChanged( "Phase_frequency" );
            }
        }

        /// <summary>
        /// The getter throws unless every site holds exactly the same Single value. The setter
        /// writes the value to all sites and notifies with the name "Yellow_time".
        /// </summary>
        public Single                          Yellow_time
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Yellow_time == templatePhase.Yellow_time  )) {
                        
                        return  templatePhase.Yellow_time;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Yellow_time" );
                    }
                }

                else {
                    
                    return  0;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Yellow_time =  value;
                    }
                }

                SendPropertyChanged( "Yellow_time" );
            }
        }

        /// <summary>
        /// Follows the same agree-or-throw read and write-to-all-sites pattern. The name passed to
        /// SendPropertyChanged must match the property name so that bindings refresh.
        /// </summary>
        public Single                           All_red_time
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.All_red_time == templatePhase.All_red_time  )) {
                        
                        return  templatePhase.All_red_time;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent All_red_time" );
                    }
                }

                else {
                    
                    return  0;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.All_red_time =  value;
                    }
                }

                SendPropertyChanged( "All_red_time" );
            }
        }

        /// <summary>
        /// Returns false when there are no sites and throws if some sites have it set and others do
        /// not.
        /// </summary>
        public Boolean                          Has_dummy
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Has_dummy == templatePhase.Has_dummy  )) {
                        
                        return  templatePhase.Has_dummy;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Has_dummy" );
                    }
                }

                else {
                    
                    return  false;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Has_dummy =  value;
                    }
                }

                SendPropertyChanged( "Has_dummy" );
            }
        }

        /// <summary>
        /// A Boolean kept separately from Dummy_minimum_green_time. Setting one does not change the
        /// other.
        /// </summary>
        public Boolean                          Dummy_minimum_green_time_user
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Dummy_minimum_green_time_user == templatePhase.Dummy_minimum_green_time_user  )) {
                        
                        return  templatePhase.Dummy_minimum_green_time_user;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Dummy_minimum_green_time_user" );
                    }
                }

                else {
                    
                    return  false;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Dummy_minimum_green_time_user =  value;
                    }
                }

                SendPropertyChanged( "Dummy_minimum_green_time_user" );
            }
        }

        /// <summary>
        /// Exact Single comparison across sites; returns 0 when the dictionary is null or empty.
        /// </summary>
        public Single                            Dummy_minimum_green_time
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Dummy_minimum_green_time == templatePhase.Dummy_minimum_green_time  )) {
                        
                        return  templatePhase.Dummy_minimum_green_time;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Dummy_minimum_green_time" );
                    }
                }

                else {
                    
                    return  0;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Dummy_minimum_green_time =  value;
                    }
                }

                SendPropertyChanged( "Dummy_minimum_green_time" );
            }
        }

        /// <summary>
        /// Pairs with Dummy_maximum_green_time in the same way that the minimum flag pairs with
        /// Dummy_minimum_green_time. Neither setter touches the other value.
        /// </summary>
        public Boolean                          Dummy_maximum_green_time_user
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Dummy_maximum_green_time_user == templatePhase.Dummy_maximum_green_time_user  )) {
                        
                        return  templatePhase.Dummy_maximum_green_time_user;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Dummy_maximum_green_time_user" );
                    }
                }

                else {
                    
                    return  false;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Dummy_maximum_green_time_user =  value;
                    }
                }

                SendPropertyChanged( "Dummy_maximum_green_time_user" );
            }
        }

        /// <summary>
        /// The last timing property. It uses the same agree-or-throw getter and the same
        /// write-to-all-sites setter, and notifies with its own name.
        /// </summary>
        public Single                            Dummy_maximum_green_time
        {
            get
            {
                if (SitePhases != null  &&  SitePhases.Any()) {

                    Phase  templatePhase =  SitePhases.First().Value;
                    
                    if (SitePhases.All(  s => s.Value.Dummy_maximum_green_time == templatePhase.Dummy_maximum_green_time  )) {
                        
                        return  templatePhase.Dummy_maximum_green_time;
                    }

                    else {

                        throw  new ArgumentException( "SingleControllerSequence sequences have inconsistent Dummy_maximum_green_time" );
                    }
                }

                else {
                    
                    return  0;
                }
            }

            set
            {
                if (SitePhases != null) {

                    foreach (Phase  site  in SitePhases.Values) {
                
                        site.Dummy_maximum_green_time =  value;
                    }
                }

                SendPropertyChanged( "Dummy_maximum_green_time" );
            }
        }

        /// <summary>
        /// Raises PropertyChanged with this instance as the sender. When no handler is attached,
        /// the call does nothing.
        /// </summary>
        private void  SendPropertyChanged( String propertyName )
        {
            if (PropertyChanged != null) {

                PropertyChanged( this, new PropertyChangedEventArgs(propertyName) );
            }
        }

        /// <summary>
        /// Raised by every setter after the per-site writes finish, so handlers that read the
        /// property back see the new, agreed value.
        /// </summary>
        public event PropertyChangedEventHandler  PropertyChanged;

        /// <summary>
        /// Builds a new dictionary with the same Site keys. Each value comes from the phase's own
        /// Sequence.ClonePhase. The Owner is shared with the original, so a Name change on the
        /// clone still notifies the same dialog.
        /// </summary>
        public SingleControllerPhase  Clone(  )
        {
            return
                new SingleControllerPhase( Owner,
                                           SitePhases.ToDictionary( p => p.Key, p => p.Value.Sequence.ClonePhase(p.Value) ) );
        }
    }
}
