/*
 * These are the data classes of a desk-sorting profile, and they round-trip through
 * System.Text.Json. A Profile holds an ImageProfile, a list of Boxes, which are named regions
 * given as a Rectangle<float> with two Position<float> corners, and a list of SortRules that point
 * at boxes by Guid. Profile saves, loads and deep-clones itself by serializing to JSON, and
 * CreateDefault builds four quadrant boxes with one rule each. Equality is by value through each
 * type's IEquatable Equals, which compares the members one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.Json;
using Windows.UI;
using Microsoft.WIC.DeskMan.Common.Extensions;

// Fundamental dataclasses serve as a serializer
namespace Microsoft.WIC.DeskMan.Common.Schema
{
    public class Box : IEquatable<Box>
    {
        public Box(string Name, Rectangle<float> Rectangle, System.Guid Id = default)
        {
            // An empty Guid, which is the default argument, gets a new Id. A non-empty one is
            // kept, for example when JSON is read back through this constructor, so
            // SortRule.TargetBoxId still matches.
            this.Id = Id == System.Guid.Empty ? Guid.NewGuid() : Id;
            this.Name = Name;
            this.Rectangle = Rectangle;
            // An alpha of 1 out of 255 makes the default color almost fully transparent white.
            // Opacity is left at 0.
            this.Color = Windows.UI.Color.FromArgb(1, 255, 255, 255);
        }
        public System.Guid Id { get; }
        public string Name { get; set; }
        public Rectangle<float> Rectangle { get; set; }

        /// <summary>
        /// Color has no field of its own and is built from the A, R, G and B properties, so setting
        /// either view changes the other.
        /// </summary>
        public Windows.UI.Color Color
        {
            get => Windows.UI.Color.FromArgb(A, R, G, B);
            set
            {
                A = value.A;
                R = value.R;
                G = value.G;
                B = value.B;
            }
        }
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public double Opacity { get; set; }

        public bool Equals(Box other)
        {
            // Id is part of the comparison, so a new box with the same name, rectangle and color
            // is still not equal.
            return (this.Id == other.Id) && (this.Name == other.Name) && (this.Rectangle.Equals(other.Rectangle)) && (this.Color == other.Color) && (this.Opacity == other.Opacity);
        }
    }
    public class FileProperties
    {
        public FileProperties(string filename, FileType fileType)
        {
            this.Filename = filename;
            this.FileType = fileType;
        }
        public FileProperties(FileProperties other)
        {
            this.Filename = other.Filename;
            this.FileType = other.FileType;
        }
        public string Filename { get; }
        public FileType FileType { get; }
        /// <summary>
        /// A rooted path such as C:\a.txt counts as on the desktop, and a bare name such as a.txt
        /// does not.
        /// </summary>
        public bool IsOnDesktop => Path.IsPathRooted(Filename);
        public override string ToString() => string.Format("({0}, {1})", FileType, Filename);
    }
    public class ImageProfile : IEquatable<ImageProfile>
    {
        private string _imagePath;
        public ImageProfile(string ImagePath)
        {
            this.ImagePath = ImagePath;
        }
        public string ImagePath
        {
            get => _imagePath;
            // The value goes through ExpandEnvironmentVariables when it is assigned, so later
            // reads and serialization see the result instead of the input. Null skips this step,
            // and CreateDefault relies on that.
            set => _imagePath = value == null ? null : Windows.Storage.ApplicationData.Current.ExpandEnvironmentVariables(value);
        }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public bool Equals(ImageProfile other) => (ImagePath == other.ImagePath) && (ImageWidth == other.ImageWidth) && (ImageHeight == other.ImageHeight);
    }
    /// <summary>
    /// T must be IEquatable so that Equals can compare the coordinates through T.Equals.
    /// </summary>
    public struct Position<T> : IEquatable<Position<T>> where T : IEquatable<T>
    {
        public Position(T x, T y)
        {
            this.X = x;
            this.Y = y;
        }
        public Position(Position<T> other)
        {
            this.X = other.X;
            this.Y = other.Y;
        }
        public T X { get; set; }
        public T Y { get; set; }
        public override string ToString() => string.Format("({0}, {1})", X, Y);
        public bool Equals(Position<T> other) => X.Equals(other.X) && Y.Equals(other.Y);
    }
    public class Profile : IEquatable<Profile>
    {
        public ImageProfile ImageProfile { get; set; }
        public List<Box> Boxes { get; set; }
        public List<SortRule> Rules { get; set; }

        public static Profile LoadFromFile(string path)
        {
            var profileString = File.ReadAllText(path);
            // Deserialize throws JsonException on malformed text, and ValidateDefautProfile treats
            // that throw as an invalid profile.
            var profile = JsonSerializer.Deserialize<Profile>(profileString);
            return profile;
        }

        public void SaveToFile(string file)
        {
            // Missing parent folders are created first, so the write does not fail on a first
            // save.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var json = JsonSerializer.Serialize(this);
            File.WriteAllText(file, json);
        }

        public Profile DeepClone()
        {
            // The JSON round trip gives new copies of every nested Box, SortRule and ImageProfile.
            // Box Ids survive because the constructor keeps a non-empty Id.
            var json = JsonSerializer.Serialize(this);
            return JsonSerializer.Deserialize<Profile>(json);
        }

        public static Profile CreateDefault()
        {
            // Coordinates are fractions of a unit square given as left, top, right and bottom. For
            // example, boxes[1] spans 0 to 0.5 across and 0.5 to 1 down, and boxes[3] spans 0.5 to
            // 1 on both axes.
            var boxes = new List<Box>()
            {
                new Box("程序", new Rectangle<float>(0.0f, 0.0f, 0.5f , 0.5f )),
                new Box("文件", new Rectangle<float>(0.0f, 0.5f, 0.5f , 1.0f )),
                new Box("文件夹", new Rectangle<float>(0.5f, 0.0f, 1.0f , 0.5f )),
                new Box("其他", new Rectangle<float>(0.5f, 0.5f, 1.0f , 1.0f ))
            };
            // Each rule is a File rule whose Param1 is a FileType name, and it maps to the box at
            // the same index, so All goes to the last box.
            return new Profile()
            {
                ImageProfile = new ImageProfile(null),
                Boxes = boxes,
                Rules = new List<SortRule>()
                {
                    new SortRule(RuleType.File, Schema.FileType.Program.ToString(), boxes[0].Id),
                    new SortRule(RuleType.File, Schema.FileType.File.ToString(), boxes[1].Id),
                    new SortRule(RuleType.File, Schema.FileType.Folder.ToString(), boxes[2].Id),
                    new SortRule(RuleType.File, Schema.FileType.All.ToString(), boxes[3].Id),
                }
            };
        }

        /// <summary>
        /// SequenceEqual uses the Box and SortRule Equals, so the order of the lists matters and
        /// Box Ids must match.
        /// </summary>
        public bool Equals(Profile other) => (ImageProfile.Equals(other.ImageProfile))
            && Boxes.SequenceEqual(other.Boxes) && Rules.SequenceEqual(other.Rules);
    }
    public struct Rectangle<T> : IEquatable<Rectangle<T>> where T : System.IEquatable<T>
    {
        public Rectangle(T left, T top, T right, T bottom)
        {
            // left and top form TopLeft, and right and bottom form BottomRight. Nothing checks
            // that left is not greater than right.
            this.TopLeft = new Position<T>(left, top);
            this.BottomRight = new Position<T>(right, bottom);
        }
        public Position<T> TopLeft { get; set; }
        public Position<T> BottomRight { get; set; }
        public bool Equals(Rectangle<T> other) => TopLeft.Equals(other.TopLeft) && BottomRight.Equals(other.BottomRight);
        public override string ToString() => string.Format("[{0}, {1}]", TopLeft, BottomRight);

    }
    public class SortRule : IEquatable<SortRule>
    {
        /// <summary>
        /// The parameter names match the property names, so System.Text.Json can bind them through
        /// this constructor when it deserializes.
        /// </summary>
        public SortRule(RuleType RuleType, string Param1, System.Guid TargetBoxId)
        {
            this.RuleType = RuleType;
            this.Param1 = Param1;
            this.TargetBoxId = TargetBoxId;
        }
        public RuleType RuleType { get; set; }
        public string Param1 { get; set; }
        public System.Guid TargetBoxId { get; set; }
        public bool Equals(SortRule other) => this.RuleType == other.RuleType
            && this.Param1 == other.Param1 && this.TargetBoxId == other.TargetBoxId;
    }
}
