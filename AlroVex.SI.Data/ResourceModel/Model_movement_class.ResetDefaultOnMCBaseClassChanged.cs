using System.Linq;

namespace AlroVex.SI.Resources
{
    public partial class Model_movement_class
    {
        /// <summary>
        /// A user class whose base class changed takes the vehicle, cost and size defaults of its
        /// new base class in the same model.
        /// </summary>
        public void ResetDefaultOnMCBaseClassChanged()
        {
            Model_movement_class baseClass = Model?.Model_movement_classes.FirstOrDefault(m => m.MC_class == Base_class);
            if (baseClass == null || baseClass == this)
                return;
            Mass = baseClass.Mass;
            Max_power = baseClass.Max_power;
            Co2_to_fuel_ratio = baseClass.Co2_to_fuel_ratio;
            Applicable_AFE_model = baseClass.Applicable_AFE_model;
            Max_accel_rate = baseClass.Max_accel_rate;
            Max_decel_rate = baseClass.Max_decel_rate;
            Max_speed = baseClass.Max_speed;
            Max_grade = baseClass.Max_grade;
            Accel_rate_factor = baseClass.Accel_rate_factor;
            Decel_rate_factor = baseClass.Decel_rate_factor;
            Cost_method = baseClass.Cost_method;
            Fuel_pump_price = baseClass.Fuel_pump_price;
            Resource_cost_factor = baseClass.Resource_cost_factor;
            Run_cost_fuel_ratio = baseClass.Run_cost_fuel_ratio;
            Average_income = baseClass.Average_income;
            Time_value_factor = baseClass.Time_value_factor;
            Pc_equivalent = baseClass.Pc_equivalent;
            Queue_space = baseClass.Queue_space;
            Vehicle_length = baseClass.Vehicle_length;
        }
    }
}
