/*
 * Reads a binary capture file chosen by the user, turns each column's quaternion samples into
 * roll, pitch and yaw in degrees, and writes them to a CSV next to the source file. The click
 * handler drives the whole path: the file dialog gives a path, Import_bin_data parses the tagged
 * header, the name tables and the frames of doubles into ASCII_DATA columns, Q2E converts each
 * column's quaternion sub-columns, and the results are written row by row. Progress and the chosen
 * file name are logged in log_list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace Q2E
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns an empty list when the file is missing, the header string does not match or the
        /// type is not one of the three accepted ones. If a read throws, it returns the columns
        /// built so far, possibly with partly filled value lists.
        /// </summary>
        public List<ASCII_DATA> Import_bin_data(string path)
        {
            List<ASCII_DATA> import_datas = new List<ASCII_DATA>();
            BinaryReader binaryReader = null;
            try
            {
                // Defaults for missing tags: without TYPE, data_type stays "" and no data is read,
                // and without COL or SUB the counts stay 0. A tag that does not match is still
                // consumed, but the value after it is not read.
                string data_type = "";
                int column = 0;
                int sub_column = 0;
                if (File.Exists(path))
                {
                    // The reader is closed on the paths below, or by the catch if a read throws.
                    binaryReader = new BinaryReader(File.Open(path, FileMode.Open));
                    string header = binaryReader.ReadString();
                    if (header.Equals("APEX_HEADER"))
                    {
                        string tag = binaryReader.ReadString();
                        if (tag.Equals("TYPE"))
                        {
                            data_type = binaryReader.ReadString();
                        }
                        tag = binaryReader.ReadString();
                        if (tag.Equals("COL"))
                        {
                            // ReadByte limits both counts to 0..255.
                            column = binaryReader.ReadByte();
                        }
                        tag = binaryReader.ReadString();
                        if (tag.Equals("SUB"))
                        {
                            sub_column = binaryReader.ReadByte();
                        }
                        if (data_type.Equals("RAW") || data_type.Equals("Fusion-Data") || data_type.Equals("Kinematics"))
                        {
                            for (int i = 0; i < column; i++)
                            {
                                var import_data = new ASCII_DATA();
                                import_data.name = binaryReader.ReadString();
                                import_data.parameters_value = new List<PARAMETERS_DATA>();
                                for (int j = 0; j < sub_column; j++)
                                {
                                    // Each sub-column gets its own list, so the frame loop can
                                    // append to each one separately.
                                    import_data.parameters_value.Add(new PARAMETERS_DATA { name = binaryReader.ReadString(), value = new List<double>() });
                                }
                                import_datas.Add(import_data);
                            }
                            // A single string between the name table and the frame data is read
                            // and discarded.
                            binaryReader.ReadString();
                            // Loop while at least one full frame of column * sub_column
                            // doubles (8 bytes each) remains, so every full frame is read and a
                            // truncated trailing frame is not. Example: 3 columns of 5
                            // sub-columns make a 120-byte frame.
                            while (binaryReader.BaseStream.Position + (column * sub_column * 8) <= binaryReader.BaseStream.Length)
                            {
                                for (int j = 0; j < column; j++)
                                {
                                    for (int k = 0; k < sub_column; k++)
                                    {
                                        // Frames are laid out column by column: all sub-columns of
                                        // column 0, then all of column 1, and so on.
                                        import_datas[j].parameters_value[k].value.Add(binaryReader.ReadDouble());
                                    }
                                    // time refers to the same list as sub-column 0, so it grows
                                    // with it. With sub_column 0, this index throws and the catch
                                    // reports it.
                                    import_datas[j].time = import_datas[j].parameters_value[0].value;
                                }
                            }
                            binaryReader.Close();
                            return import_datas;
                        }
                        else
                        {
                            binaryReader.Close();
                            return import_datas;
                        }
                    }
                    else
                    {
                        MessageBox.Show("This File is not VALID!", "Import", MessageBoxButton.OK, MessageBoxImage.Hand);
                        binaryReader.Close();
                        return import_datas;
                    }
                }
            }
            catch (Exception e)
            {
                // The list returned from here may hold partially read frames.
                binaryReader?.Close();
                MessageBox.Show(e.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return import_datas;
            }
            return import_datas;
        }
        /// <summary>
        /// Each sample i takes q0 as the scalar part and q1..q3 as the vector part. All four lists
        /// need at least Q0.Count items. The first sample comes out as absolute angles, and every
        /// later sample as its difference from that first one.
        /// </summary>
        private List<double[]> Q2E(List<double> Q0, List<double> Q1, List<double> Q2, List<double> Q3)
        {
            List<double[]> euler = new List<double[]>();
            // -1000 marks that no reference sample has been taken yet. It can never equal a real
            // angle, because angles are mapped to non-negative values before the check.
            double roll_p = -1000, pitch_p = -1000, yaw_p = -1000;
            for (int i = 0; i < Q0.Count; i++)
            {
                double q0 = Q0[i];
                double q1 = Q1[i];
                double q2 = Q2[i];
                double q3 = Q3[i];

                // Roll (x-axis rotation)
                double sinr_cosp = 2 * (q0 * q1 + q2 * q3);
                double cosr_cosp = 1 - 2 * (q1 * q1 + q2 * q2);
                double roll = Math.Atan2(sinr_cosp, cosr_cosp);

                // Pitch (y-axis rotation)
                double sinp = 2 * (q0 * q2 - q3 * q1);
                // Rounding on a quaternion that is not quite unit length can push sinp past ±1,
                // where Math.Asin returns NaN.
                if (sinp > 1)
                {
                    sinp = 1;
                }
                if (sinp < -1)
                {
                    sinp = -1;
                }

                double pitch = Math.Asin(sinp);

                // Yaw (z-axis rotation)
                double siny_cosp = 2 * (q0 * q3 + q1 * q2);
                double cosy_cosp = 1 - 2 * (q2 * q2 + q3 * q3);
                double yaw = Math.Atan2(siny_cosp, cosy_cosp);

                // Radians to degrees, for example π/2 becomes 90.
                roll = roll / Math.PI * 180;
                pitch = pitch / Math.PI * 180;
                yaw = yaw / Math.PI * 180;
                // Negative angles are shifted up by 360, for example -90 becomes 270. Pitch from
                // Asin therefore falls in 0..90 or 270..360.
                if (roll < 0)
                {
                    roll = 360 + roll;
                }
                if (pitch < 0)
                {
                    pitch = 360 + pitch;
                }
                if (yaw < 0)
                {
                    yaw = 360 + yaw;
                }
                // The first sample becomes the reference and is emitted unchanged.
                if (roll_p == -1000)
                {
                    roll_p = roll;
                    pitch_p = pitch;
                    yaw_p = yaw;
                    euler.Add(new double[] { roll, pitch, yaw });
                }
                else
                {
                    // Differences are taken on the 0..360 values. For example, a reference yaw of
                    // 10 and a later yaw of 350 give 340.
                    euler.Add(new double[] { roll - roll_p, pitch - pitch_p, yaw - yaw_p});
                }
            }
            return euler;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    var data = Import_bin_data(openFileDialog1.FileName);
                    log_list.Items.Add(openFileDialog1.FileName);
                    List<Euler> eulers = new List<Euler>();
                    for (int i = 0; i < data.Count; i++)
                    {
                        // Sub-columns 1 to 4 are read as q0..q3, and sub-column 0 is the one the
                        // importer treats as time. Fewer than five sub-columns makes this throw,
                        // and the catch below shows the message.
                        var q0 = data[i].parameters_value[1].value;
                        var q1 = data[i].parameters_value[2].value;
                        var q2 = data[i].parameters_value[3].value;
                        var q3 = data[i].parameters_value[4].value;
                        eulers.Add(new Euler { name = data[i].name, data = Q2E(q0, q1, q2, q3) });
                    }
                    // The output name appends ".csv" to the full input name, so data.bin becomes
                    // data.bin.csv. An existing file of that name is overwritten.
                    using (StreamWriter file = new StreamWriter($"{openFileDialog1.FileName}.csv"))
                    {
                        string row = "";
                        string axis = "";
                        for (int i = 0; i < eulers.Count; i++)
                        {
                            // Each column name is followed by two empty cells, so it sits above
                            // its three angle columns. Every line ends with a trailing comma.
                            row += $"{eulers[i].name},,,";
                            axis += "roll,pitch,yaw,";
                        }
                        file.WriteLine(row);
                        file.WriteLine(axis);
                        // The row count comes from the first column. The rows line up because the
                        // importer appends one value per sub-column to every column in each frame.
                        // With no columns imported, this index throws after the CSV file has
                        // already been created.
                        for (int i = 0; i < eulers[0].data.Count; i++)
                        {
                            row = "";
                            for (int j = 0; j < eulers.Count; j++)
                            {
                                row += $"{eulers[j].data[i][0]},{eulers[j].data[i][1]},{eulers[j].data[i][2]},";
                            }
                            file.WriteLine(row);
                        }
                    }
                    log_list.Items.Add("Compeleted...");
                }
            }
            catch(Exception err)
            {
                MessageBox.Show(err.Message);
            }
            
        }
    }
    /// <summary>
    /// Holds one column's name and one [roll, pitch, yaw] array per sample, as produced by Q2E.
    /// </summary>
    public class Euler
    {
        public string name { get; set; }
        public List<double[]> data { get; set; }
    }

    /// <summary>
    /// Holds one column of the file. Import_bin_data fills name, time and parameters_value.
    /// </summary>
    public class ASCII_DATA
    {
        public string name { get; set; }
        public int para_counter { get; set; }
        public List<double> time { get; set; }
        public List<PARAMETERS_DATA> parameters_value { get; set; }
        public List<KeyValuePair<string, double>> marks { get; set; }
    }
    /// <summary>
    /// Holds one named sub-column, with one value appended per frame.
    /// </summary>
    public class PARAMETERS_DATA
    {
        public string name { get; set; }
        public List<double> value { get; set; }
    }
    public class EVENT_DATA
    {
        public string name { get; set; }
        public double value { get; set; }
    }
}
